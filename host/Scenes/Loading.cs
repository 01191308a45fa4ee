// The loading scene FE_Loading and the scene GameSettings that it adds, whose ReplayResetAll object
// (kept across loads) loads the night that GameConfiguration.loadLevelName names.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void Loading()
        {
            EnsurePersistent();
            var loading = Obj<FE_Loading>("FE_Loading", UiRoot().transform);
            var hint = loading.HintObject;
            hint.UIObject = Obj("Hint", loading.transform);
            hint.UIObject.SetActive(false);
            hint.HintTitle = Obj<UILabel>("HintTitle", hint.UIObject.transform);
            hint.HintDescription = Obj<UILabel>("HintDescription", hint.UIObject.transform);
        }

        static void GameSettings()
        {
            Obj<ResetAll>("ReplayResetAll");
        }
    }
}
