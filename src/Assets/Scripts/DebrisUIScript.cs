/*
 * Drives a debris panel that shows the current and maximum debris counts and opens an exchange
 * panel. Start takes the maximum from the first Debris special parameter, Update refreshes the
 * current count about once a second, and the exchange click creates or reuses a message box and
 * the exchange panel before choosing between the normal and not-enough views.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using static Assets.Scripts._SharedData.SpecialParamData;
using System.Globalization;

namespace Assets.Scripts
{
    public class DebrisUIScript : MonoBehaviour
    {
        public GameObject MessageBoxObject;
        public UILabel CurrentCount;
        public UILabel MaxCount;
        public GameObject ParentObject;
        public GameObject ExchangePanel;
        private float _timer;
        private CellPhoneDebrisPanelScript _debrisScript;
        
        private MessageBox _messageBox;
        // Use this for initialization
        void Start()
        {
            foreach (var paramStruct in SharedDataBase.Instance.SpecialParam.Data.Where( paramStruct => paramStruct.InnerType == ParamType.Debris))
            {
                int debrisExchange;
                try
                {
                    debrisExchange = Convert.ToInt32(paramStruct.Param1);
                }
                catch
                {
                    debrisExchange = 0;
                }
                // A maximum of -1 deactivates the panel, though the label is still written.
                if (debrisExchange == -1)
                {
                    gameObject.SetActive(false);
                }
                MaxCount.text = debrisExchange.ToString(CultureInfo.InvariantCulture);
                break;
            }
            CurrentCount.text = ((int)DataDictionary.Instance.DebrisNumber).ToString(CultureInfo.InvariantCulture);
        }


        // Update is called once per frame
        void Update()
        {
            _timer += Time.deltaTime;
            // The count is refreshed when more than a second has passed, not every frame.
            if (_timer > 1.0)
            {
                _timer = 0;
                CurrentCount.text = ((int)DataDictionary.Instance.DebrisNumber).ToString(CultureInfo.InvariantCulture);
            }
        }

        void OnClickExchange()
        {
            if (_messageBox == null)
            {
                // Reuses an existing sibling message box by name; otherwise creates one beside
                // ParentObject at z -2500 and gives it that name so later lookups find it.
                Transform trans = transform.parent.FindChild("Panel_MessageBox");
                if (trans != null)
                    _messageBox = trans.GetComponent<MessageBox>();
                else
                {
                    MessageBoxObject = (GameObject)Instantiate(MessageBoxObject, Vector3.zero, Quaternion.identity);
                    MessageBoxObject.transform.parent = ParentObject.transform.parent;
                    MessageBoxObject.name = "Panel_MessageBox";
                    MessageBoxObject.transform.localScale = Vector3.one;
                    MessageBoxObject.transform.localPosition = new Vector3(0, 0, -2500);

                    _messageBox = MessageBoxObject.GetComponent<MessageBox>();
                }
            }

            // The exchange panel is created once, at z -2000, and the instance replaces the prefab
            // reference in ExchangePanel.
            if (_debrisScript == null)
            {
                ExchangePanel = (GameObject)Instantiate(ExchangePanel, Vector3.zero, Quaternion.identity);
                ExchangePanel.transform.parent = ParentObject.transform.parent;
                ExchangePanel.name = "Panel_CellPhoneDebris";
                ExchangePanel.transform.localScale = Vector3.one;
                ExchangePanel.transform.localPosition = new Vector3(0, 0, -2000);

                _debrisScript = ExchangePanel.GetComponent<CellPhoneDebrisPanelScript>();
                _debrisScript.Show();
            }

            // Compares the counts parsed back from the labels, so both labels must hold plain
            // integers; below the maximum the not-enough view is shown.
            if (Convert.ToInt32(CurrentCount.text) < Convert.ToInt32(MaxCount.text))
                _debrisScript.ShowNotEnough();
            else
                _debrisScript.Show();
        }
    }
}
