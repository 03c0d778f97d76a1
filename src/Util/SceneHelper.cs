using UnityEngine.SceneManagement;

namespace Util
{
    /// <summary>
    /// Which scene is active. E_Scene runs one ahead of the build index (tsSignIn is build 0 and
    /// E_Scene.SignIn is 1), as GameBattleMode also counts when it returns to the previous scene.
    /// </summary>
    public class SceneHelper
    {
        public static string GetActiveSceneName()
        {
            return SceneManager.GetActiveScene().name;
        }

        public static bool CheckScene(E_Scene inScene)
        {
            return SceneManager.GetActiveScene().buildIndex + 1 == (int)inScene;
        }

        public static bool CheckSceneContains(string inPart)
        {
            return GetActiveSceneName().Contains(inPart);
        }
    }
}

namespace Obrivel.Util
{
    /// <summary>
    /// testScript imports Obrivel.Util, so inside namespace Obrivel "Util.SceneHelper" means this
    /// name (GoogleAnalyticsSingleton): the same helper.
    /// </summary>
    public class SceneHelper : global::Util.SceneHelper
    {
    }
}
