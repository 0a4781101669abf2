// The loading scene, as the Unity editor would hold it: its SceneLoader loads the main menu
// while the loading label shows.
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using static Scene;

public static class LoadingScene
{
    public static void Build()
    {
        var root = NewRoot();
        var loader = Add<SceneLoader>("Loader");
        loader.LoadCustomScene = true;
        loader.SceneName = "MainMenuScene";
        loader.LoadingLabel = Add<UILabel>("LoadingLabel", loader.gameObject);
        loader.LoadingLabel.text = "Loading ...";
        root.SetActive(true);
    }
}
