/*
 * Scene-loading helpers: load a scene by name or build index, reload the active scene, or pass
 * stage restart and return to the menu to Facade.Instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{

    public void LoadSceneByName(string name)
    {
        SceneManager.LoadScene(name);
    }
    public void LoadSceneByIndex(int index)
    {
        SceneManager.LoadScene(index);
    }
    public void ReloadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void RestartStage()
    {
        Facade.Instance.TryRestartStage();
    }
    public void Stage2MenuScene()
    {
        Facade.Instance.Stage2MenuScene();
    }
    public void Stage2MenuSceneAndEnergyReply()
    {
        // One unit of energy comes back only when the stage is unlocked and HeartIsExpiration is
        // true; the return to the menu happens either way.
        if (Facade.Instance.StageIsUnlocked() && Facade.Instance.HeartIsExpiration)
        {
            Facade.Instance.EnergyUP(1);
        }
        Facade.Instance.Stage2MenuScene();
    }
}
