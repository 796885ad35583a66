using System.Collections;
using Entitas;

/// <summary>
/// The scene's mimic game: a claw of its own, reset like the main one, without the main game's systems or items.
/// </summary>
public class GameMimicController : GameController
{
    protected override void Awake()
    {
        claw = Contexts.sharedInstance.game.CreateEntity();
    }

    protected override IEnumerator Start()
    {
        yield break;
    }

    protected override void Update()
    {
    }
}
