/*
 * Collects a phone number typed twice and submits it to OnlineHelper.ExchangeDebris, reporting
 * each outcome through a shared message box. Show must run before OnSubmit, since it creates
 * _messageBox and shows the Core panel. ShowNotEnough swaps Core for the Hint panel, and Close
 * hides both. A successful exchange saves the game and closes the panel when the success message's
 * button is pressed.
 */
using System.Text.RegularExpressions;
using Assets.Plugins.GlobalUtility.Online;
using Assets.Plugins.GlobalUtility.Online.OnlineResult;
using Assets.Scripts;
using UnityEngine;

public class CellPhoneDebrisPanelScript : MonoBehaviour
{
    private MessageBox _messageBox;
    public GameObject MessageBoxObject;
    public UILabel PhoneNumber01;
    public UILabel PhoneNumber02;
    public GameObject Core;
    public GameObject Hint;

    public void Show()
    {
        _messageBox = MessageBox.Instantiate(MessageBoxObject, transform.parent, 1f, new Vector3(0, 0, -2500f));
        Core.SetActive(true);
        Hint.SetActive(false);
    }

    public void ShowNotEnough()
    {
        Hint.SetActive(true);
        Core.SetActive(false);
    }

    private void OnDefaultClose()
    {
        Close();
    }

    private void Close()
    {
        Hint.SetActive(false);
        Core.SetActive(false);
    }

    private void OnSubmit()
    {
        // Checks run in order: the two entries must match, then they must not be empty, so two
        // empty fields get the second message.
        if (string.CompareOrdinal(PhoneNumber01.text, PhoneNumber02.text) != 0)
        {
            _messageBox.Show("LOC_UI_PHONEBILL_TITLE", "LOC_UI_PHONEBILL_WRONGNUMBER",
                                   "LOC_UI_DOWNLOADING_BUTTON");
            _messageBox.EnableDefaultCollision = true;
            _messageBox.EnableDefaultCloseButton = true;
        }
        else if (string.IsNullOrEmpty(PhoneNumber01.text))
        {
            _messageBox.Show("LOC_UI_PHONEBILL_TITLE", "LOC_UI_PHONEBILL_NONUMBER",
                                   "LOC_UI_DOWNLOADING_BUTTON");
            _messageBox.EnableDefaultCollision = true;
            _messageBox.EnableDefaultCloseButton = true;
        }
        else
        {
            // The pattern is not anchored, so the length test is what forces the whole text to be
            // a 1 followed by ten digits; "12345678901" passes, while "a12345678901" matches but
            // has 12 characters.
            Match phoneNumberRuleMatch = Regex.Match(PhoneNumber01.text, @"1\d{10}");
            if (phoneNumberRuleMatch.Success && PhoneNumber01.text.Length == 11)
            {
                OnlineHelper.Instance.ExchangeDebris(PhoneNumber01.text, result =>
                {
                    switch (result)
                    {
                        case Result.Success:
                            // The game is saved before the success message is shown, and that
                            // message's button runs Close.
                            SaveAndLoad.DoSave();
                            _messageBox.Show("LOC_UI_PHONEBILL_TITLE", "LOC_UI_PHONEBILL_SUCCEED",
                                                  "LOC_UI_DOWNLOADING_BUTTON", Close);
                            _messageBox.EnableDefaultCollision = true;
                            break;
                        // Connection, argument and player-data errors all show the generic online
                        // timeout message; any result not listed here shows nothing.
                        case Result.ErrorCannotConnectToServer:
                        case Result.ErrorWrongArguments:
                        case Result.ErrorPlayerDataNotMatched:
                            _messageBox.ShowOnlineTimeOut(false, null);
                            _messageBox.EnableDefaultCollision = true;
                            break;
                        // ErrorMailAlreadyExisted is reported with the failure text.
                        case Result.ErrorMailAlreadyExisted:
                            _messageBox.Show("LOC_UI_PHONEBILL_TITLE", "LOC_UI_PHONEBILL_FAILD",
                                                  "LOC_UI_DOWNLOADING_BUTTON");
                            _messageBox.EnableDefaultCollision = true;
                            break;
                    }
                });
            }
            else if (!phoneNumberRuleMatch.Success || PhoneNumber01.text.Length != 11)
            {
                _messageBox.Show("LOC_UI_PHONEBILL_TITLE", "LOC_UI_PHONEBILL_IRREGULARNUMBER",
                                       "LOC_UI_DOWNLOADING_BUTTON");
                _messageBox.EnableDefaultCollision = true;
            }
            else if (phoneNumberRuleMatch.Success && PhoneNumber01.text.Length != 11)
            {
                _messageBox.Show("LOC_UI_PHONEBILL_TITLE", "LOC_UI_PHONEBILL_IRREGULARNUMBER",
                                       "LOC_UI_DOWNLOADING_BUTTON");
                _messageBox.EnableDefaultCollision = true;
            }
            else
            {
                _messageBox.Show("LOC_UI_PHONEBILL_TITLE", "LOC_UI_PHONEBILL_WRONGNUMBER",
                                       "LOC_UI_DOWNLOADING_BUTTON");
                _messageBox.EnableDefaultCollision = true;
            }
        }
    }
}
