/*
 * On a mouse click on this object's collider, plays the optional particle system, shakes the
 * transform's scale with DOTween and plays the assigned clip through this object's AudioSource.
 */
using UnityEngine;
using DG.Tweening;

public class HatClickedParticleEmiter : MonoBehaviour {

    [SerializeField]
    private ParticleSystem _particles;

    [SerializeField]
    private AudioClip _sfx;
	
    private AudioSource _audioSource;

	void Awake () {
        _audioSource = GetComponent<AudioSource>();
	}
	
    void Start() {
        _audioSource.clip = _sfx;
    }

	public void Emit () {
        if (_particles != null) {
            _particles.Play();
        }
	}

    void OnMouseDown() {
        Emit();
        ShakeScale();
        _audioSource.Play();
    }

    void ShakeScale() {
        // Jumps any running shake to its end so a new shake starts from the resting scale.
        transform.DOComplete();
        transform.DOShakeScale(0.15f, 0.5f, 10, 90, true);
    }
}
