// -----------------------------------------------------------------
// LoadScene - 
// Provides the ability to load a level from within a script.
// -----------------------------------------------------------------
using UnityEngine;

namespace Assets.Scripts.Frontend_Logic
{
    /// <summary>
    /// Stays disabled until Loading is set; the next Update then loads NextSceneName once and
    /// disables the component again.
    /// </summary>
    public class LoadScene : MonoBehaviour
    {

//// ------------------------------- Unity Interface Members -------------------------------

        public string NextSceneName;

        public bool Loading
        {
            get
            {
                return _loadingNowFlag;
            }
            set
            {
                // The component is re-enabled on any assignment, so Update can run and check the
                // flag.
                enabled = true;
                _loadingNowFlag = value;
            }
        }
        protected void Awake()
        {
            // Starting disabled means Update does no work until Loading is first set.
            enabled = false;
        }
        protected void Update()
        {
            if (!Loading) return;
            // The flag is cleared before the load so the scene is requested only once. Clearing it
            // through the property re-enables the component, so the explicit disable below must
            // come after it.
            Loading = false;
            Application.LoadLevel(NextSceneName);
            enabled = false;
        }

//// ------------------------------- Private Members -------------------------------

        private bool _loadingNowFlag;
    }
}
