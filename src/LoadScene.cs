/*
 * Keeps the last-awoken instance in a static field and offers a coroutine that loads a scene
 * asynchronously, yielding each frame until done.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    public static LoadScene Instance;

    void Awake()
    {
        Instance = this;
    }

    public IEnumerator LoadAsynScene(int index)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(index);
        while (!async.isDone)
        {
            yield return null;
        }
    }
}
