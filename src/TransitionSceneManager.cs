/*
 * Moves between scenes through an additive loading scene. The coroutine loads the transition
 * scene, waits briefly, saves the player and resets any running minigame, then unloads the old
 * scene. It then loads the target additively, holding back activation while the transition scene
 * is active. When the target finishes loading, the transition scene's objects are merged into it,
 * the out animation plays, and after a delay the transition root objects are destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Manager in charge of the transition. This object exists mainly because its easier to use
/// </summary>
public class TransitionSceneManager : Singleton<TransitionSceneManager>
{
    private AsyncOperation operation = null;

    public string transitionSceneName = "LoadingAnimationScene";

    /// <summary>
    /// Starting point for the transition animation. Loads a scene called LoadingAnimationScene additively,
    /// which will hold a loading icon animation and the fade animation.
    /// </summary>
    public void DoTransitionToScene(string sceneToLoad)
    {
        StartCoroutine(LoadAsync(sceneToLoad));
    }

    private IEnumerator LoadAsync(string sceneToLoad)
    {
        Scene sceneToUnload = SceneManager.GetActiveScene();
        yield return null;
        operation = SceneManager.LoadSceneAsync(transitionSceneName, LoadSceneMode.Additive);

        while (!operation.isDone)
        {

            yield return null;
        }
        yield return new WaitForSeconds(0.29f);
        // Saving and resetting happen while the old scene's objects still exist, before it is
        // unloaded.
        PreExitScene();

        operation = SceneManager.UnloadSceneAsync(sceneToUnload);

        while (!operation.isDone)
        {
            yield return null;
        }

        operation = SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);

        Scene loadedScene = SceneManager.GetSceneByName(sceneToLoad);

        // With activation held back, Unity stops the load at progress 0.9 until activation is
        // allowed, which the loop below waits for.
        operation.allowSceneActivation = false;
        Scene transitionScene = SceneManager.GetSceneByName(transitionSceneName);
        SceneManager.SetActiveScene(transitionScene);
        // Root objects are captured now; the same array is used to find the animation controller
        // and, after the merge, to destroy these objects.
        GameObject[] gameObjects = transitionScene.GetRootGameObjects();

        LoadingAnimationController lac = null;
        // Takes the first root object carrying a LoadingAnimationController; if none has one, the
        // out animation is skipped.
        foreach (GameObject go in gameObjects)
        {
            Debug.Log("iterating game objects: " + go.name);
            lac = go.GetComponent<LoadingAnimationController>();

            if (lac != null)
                break;
        }

        while (operation.progress < 0.9f)
        {
            yield return null;
        }

        operation.allowSceneActivation = true;

        while (!operation.isDone)
        {
            yield return null;
        }

        // MergeScenes moves the transition scene's objects into the loaded scene and unloads the
        // transition scene.
        SceneManager.MergeScenes(transitionScene, loadedScene);

        if (lac != null)
            lac.DoTransitionOutAnimation();

        // Waits 0.69 seconds for the out animation before destroying the transition objects.
        yield return new WaitForSeconds(0.69f);

        // We clean up the transition scene here.
        foreach (GameObject go in gameObjects)
        {
            Debug.Log("Destroying " + go.name);
            Destroy(go);
        }

    }

    private void PreExitScene()
    {
        PlayerManager.Instance.SavePlayer();
        // A leading slash finds only root objects with this name.
        GameObject gameController = GameObject.Find("/GameController");
        if (gameController != null)
        {
            GameController gc = gameController.GetComponent<GameController>();
            if (gc != null)
            {
                gc.ResetMinigame();
            }
        }
        gameController = GameObject.Find("/GameMimicController");

        if (gameController != null)
        {
            GameMimicController gc = gameController.GetComponent<GameMimicController>();
            if (gc != null)
            {
                gc.ResetMinigame();
            }
        }
    }
}
