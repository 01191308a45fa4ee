/*
 * Base component for table settings, with a visible TableName, a hidden file path and two hidden
 * format flags that the constructor sets to false; the component disables itself on Awake.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Assets.Scripts._SharedData
{
    public abstract class EditorProperty : MonoBehaviour
    {
        [HideInInspector]
        public bool IsSupportXlsFile;

        [HideInInspector]
        public bool IsSupportXmlFile;

        public string TableName;

        [HideInInspector]
        public string ExcelFilePath;

        protected EditorProperty()
        {
            IsSupportXlsFile = false;
            IsSupportXmlFile = false;
        }

        protected virtual void Awake()
        {
            // Turning the component off stops Update and similar callbacks, and overrides of Awake
            // must call base to keep that.
            enabled = false;
        }
    }
}
