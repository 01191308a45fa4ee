/*
 * Drives a nickname-change dialog as a state machine. Show creates a message box, stores the
 * result callback and enters Show state, where Update trims the typed text every frame. OnClick
 * validates the name and enters Verify, which goes through GetPlayerID first when no player ID is
 * known, otherwise straight to Rename. Server callbacks move to Close or re-enter the same state
 * to retry. Close saves the confirmed flag, hides the object and reports whether a player ID
 * exists.
 */
using UnityEngine;

public class RenamePlayer : MonoBehaviour
{
    enum State
    {
        None,
        Show,
        Verify,
        GetPlayerID,
        Rename,
        Close
    }

    public GameObject MainUI;
    public GameObject MessageBoxObject;
    public GameObject TutObject;
    public GameObject WaitingUI;

    MessageBox _messageBox;
    System.Action<bool> _resultAction;

    public UIInput nameInput;

    State _state;
    float _timer;

    string _newName = string.Empty;

    /// <summary>
    /// Keeps the longest prefix whose weighted length fits in 12 units. Letters or digits below 239
    /// and underscores count 1; letters from 0x4E00 to 0x9FBB count 2. Other characters are still
    /// copied but add nothing. For example, five 2-unit letters plus "ab" make 12 and are all kept,
    /// while one more letter cuts the string there.
    /// </summary>
    private string FilterString(string inputstr)
    {
        bool isValid = true;
        string output = string.Empty;
        int stringSizeCount = 0;

        foreach (char ch in inputstr)
        {
            if (char.IsLetterOrDigit(ch))
            {
                if (ch < 239)
                {
                    // is English
                    stringSizeCount++;
                }
                else if (ch >= 0x4e00 && ch <= 0x9fbb)
                {
                    // is Chinese
                    stringSizeCount += 2;
                }
                else
                {
                    isValid = false;
                }
            }
            else if (ch == '_')
            {
                stringSizeCount++;
            }
            else
            {
                isValid = false;
            }

            if (stringSizeCount <= 12)
            {
                output += ch;
            }
            else
            {
                return output;
            }
        }

        return output;
    }

    /// <summary>
    /// Returns 0 when valid, 1 for any character outside the counted classes, 2 for a name under
    /// two characters, and 3 when the weighted length exceeds 12. The checks run in that order, so
    /// a bad character wins over length. The length check reads _newName, which OnClick sets to
    /// this same string first.
    /// </summary>
    private int CheckInputString(string inputstr)
    {
        int stringSizeCount = 0;
        foreach (char ch in inputstr)
        {
            if (char.IsLetterOrDigit(ch))
            {
                if (ch < 239)
                {
                    // is English
                    stringSizeCount++;
                }
                else if (ch >= 0x4e00 && ch <= 0x9fbb)
                {
                    // is Chinese
                    stringSizeCount += 2;
                }
                else
                {
                    return 1;
                }
            }
            else if (ch == '_')
            {
                stringSizeCount++;
            }
            else
            {
                return 1;
            }
        }

        if (_newName.Length < 2)
        {
            return 2;
        }

        if (stringSizeCount > 12)
        {
            return 3;
        }

        return 0;
    }

    /// <summary>
    /// Each error code shows a localized warning with an OK button. Only code 0 moves on, and
    /// leaving Show state stops Update's filtering.
    /// </summary>
    void OnClick()
    {
        _newName = nameInput.text;
        int wrongType = CheckInputString(_newName);

        switch (wrongType)
        {
            case 1:
                _messageBox.Show(string.Empty, GameLocalization.instance.Get("LOC_REGISTER_NAME_INVALID_WARNING_TEXT"), "LOC_UI_ERROR_BUTTON_OK");
                _messageBox.EnableDefaultCollision = true;
                break;

            case 2:
                _messageBox.Show(string.Empty, GameLocalization.instance.Get("LOC_REGISTER_NAME_TOOSHORT_WARNING_TEXT"), "LOC_UI_ERROR_BUTTON_OK");
                _messageBox.EnableDefaultCollision = true;
                break;

            case 3:
                _messageBox.Show(string.Empty, GameLocalization.instance.Get("LOC_REGISTER_COMMENT_TEXT"), "LOC_UI_ERROR_BUTTON_OK");
                _messageBox.EnableDefaultCollision = true;
                break;

            case 0:
                {
                    Enter(State.Verify);

                    break;
                }
        }
    }

    void Update()
    {
        // Rewriting nameInput.text every frame in Show state keeps the field clipped to 12 units
        // as the player types.
        if (_state == State.Show)
        {
            _newName = nameInput.text;

            nameInput.text = FilterString(_newName);
        }
    }

    /// <summary>
    /// Must run before OnClick or any online state, since they use the message box created here;
    /// withoutTut hides the tutorial object.
    /// </summary>
    public void Show(System.Action<bool> resultAction, bool withoutTut = false)
    {
        _messageBox = MessageBox.Instantiate(MessageBoxObject, this.transform.parent, 1f, new Vector3(0f, 0f, -2500f));

        _resultAction = resultAction;

        TutObject.SetActive(!withoutTut);

        Enter(State.Show);
    }

    void Enter(State state)
    {
        _state = state;
        _timer = 0;

        switch (_state)
        {
            case State.None:
                this.gameObject.SetActive(false);
                break;

            // Verify has no UI of its own; it forwards at once depending on whether a player ID is
            // already known.
            case State.Verify:
                {
                    if (string.IsNullOrEmpty(DataDictionary.Instance.PlayerID))
                    {
                        Enter(State.GetPlayerID);
                    }
                    else
                    {
                        Enter(State.Rename);
                    }
                }
                break;

            case State.GetPlayerID:
                {
                    WaitingUI.SetActive(true);
                    MainUI.SetActive(false);

                    // The waiting box stays up while InitClient2 runs, and the callback closes it
                    // before acting on the result.
                    _messageBox.EnableWaitingBox();

                    Assets.Plugins.GlobalUtility.Online.OnlineHelper.Instance.InitClient2(DataDictionary.Instance.ChannelID,
                        (result) =>
                        {
                            _messageBox.Close();

                            if (result == Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.OK)
                            {
                                WaitingUI.SetActive(false);
                                MainUI.SetActive(true);
                                Enter(State.Rename);
                            }
                            else
                            {
                                _messageBox.Show("LOC_LOGIN_RENAME_TIMEOUT_TITLE",
                                    "LOC_LOGIN_RENAME_TIMEOUT_TEXT",
                                    "LOC_LOGIN_RETRY_TEXT",
                                    new System.Action(() =>
                                    {
                                        // Retry saves RenameHasConfirmed before re-entering
                                        // GetPlayerID, and Later goes to Close, which saves it
                                        // too, so either choice marks the prompt as confirmed.
                                        GameConfiguration.GetGameSaveInfo().RenameHasConfirmed = true;
                                        SaveAndLoad.DoSave();
                                        Enter(State.GetPlayerID);
                                    }),
                                    "LOC_LOGIN_LATER_TEXT",
                                    new System.Action(() =>
                                    {
                                        Enter(State.Close);
                                    }));

                                _messageBox.EnableDefaultCollision = true;
                            }
                        });
                    break;
                }

            case State.Rename:
                {
                    _messageBox.EnableWaitingBox();

                    // Sends _newName as validated by OnClick. The reply is handled in two layers:
                    // first the transport result, then DataDictionary's RenameNickNameState.
                    Assets.Plugins.GlobalUtility.Online.OnlineHelper.Instance.RenamePlayer(_newName, (result) =>
                    {
                        _messageBox.Close();

                        switch (result)
                        {
                            case Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.OK:
                                {
                                    // The confirmed flag is saved for any OK reply, even when the
                                    // server refuses the name itself as sensitive or duplicate.
                                    GameConfiguration.GetGameSaveInfo().RenameHasConfirmed = true;
                                    SaveAndLoad.DoSave();

                                    switch (DataDictionary.Instance.RenameNickNameState)
                                    {
                                        case Assets.Plugins.GlobalUtility.Online.OnlineResult2.RenameNickNameState.Success:
                                            {
                                                // Only the Success state stores the new nickname
                                                // locally, and NameAnchor shows it on its next poll.
                                                DataDictionary.Instance.NickName = _newName;
                                                _messageBox.Show(string.Empty, "LOC_REGISTER_SUCCESS_TEXT", "LOC_UI_DOWNLOADING_COMPLETE", new System.Action(() =>
                                                {
                                                    Enter(State.Close);
                                                }));
                                                _messageBox.EnableDefaultCollision = true;

                                                SaveAndLoad.DoSave();
                                            }
                                            break;
                                        // Sensitive or duplicate names leave the dialog active in
                                        // Rename state. Another click validates and sends again,
                                        // but Update no longer filters the field.
                                        case Assets.Plugins.GlobalUtility.Online.OnlineResult2.RenameNickNameState.SensitiveWord:
                                            _messageBox.Show(string.Empty, "LOC_REGISTER_NAME_SENSITIVE_WORD_WARNING_TEXT", "LOC_UI_ERROR_BUTTON_OK");
                                            _messageBox.EnableDefaultCollision = true;
                                            break;
                                        case Assets.Plugins.GlobalUtility.Online.OnlineResult2.RenameNickNameState.SameName:
                                            _messageBox.Show(string.Empty, "LOC_REGISTER_NAME_SAME_WARNING_TEXT", "LOC_UI_ERROR_BUTTON_OK");
                                            _messageBox.EnableDefaultCollision = true;
                                            break;
                                    }
                                }
                                break;

                            // All three timeout-style results offer the same retry, which
                            // re-enters Rename with the same name.
                            case Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.ErrorTimeout:
                            case Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.ErrorDownloadTimeout:
                            case Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.ErrorDownloadFail:
                                {
                                    _messageBox.Show("LOC_LOGIN_RENAME_TIMEOUT_TITLE",
                                    "LOC_LOGIN_RENAME_TIMEOUT_TEXT",
                                    "LOC_LOGIN_RETRY_TEXT",
                                    new System.Action(() =>
                                    {
                                        GameConfiguration.GetGameSaveInfo().RenameHasConfirmed = true;
                                        SaveAndLoad.DoSave();
                                        Enter(State.Rename);
                                    }),
                                    "LOC_LOGIN_LATER_TEXT",
                                    new System.Action(() =>
                                    {
                                        Enter(State.Close);
                                    }));

                                    _messageBox.EnableDefaultCollision = true;
                                }
                                break;
                            default:
                                {
                                    // Any other result shows a generic online error and stays in
                                    // Rename state.
                                    _messageBox.ShowOnlineDataError();
                                    _messageBox.EnableDefaultCollision = true;
                                }
                                break;
                        }
                    });
                    break;
                }

            case State.Show:
                this.gameObject.SetActive(true);

                // Prefills the field with the nickname when both ID and nickname exist, otherwise
                // with the player ID, which may be empty.
                if (!string.IsNullOrEmpty(DataDictionary.Instance.PlayerID) && !string.IsNullOrEmpty(DataDictionary.Instance.NickName))
                {
                    nameInput.text = DataDictionary.Instance.NickName;
                }
                else
                {
                    nameInput.text = DataDictionary.Instance.PlayerID;
                }

                WaitingUI.SetActive(false);
                MainUI.SetActive(true);
                break;

            case State.Close:
                {
                    // Close saves RenameHasConfirmed whether the rename succeeded or was put off.
                    // The callback gets true only if a player ID exists.
                    GameConfiguration.GetGameSaveInfo().RenameHasConfirmed = true;
                    SaveAndLoad.DoSave();

                    this.gameObject.SetActive(false);
                    if (_resultAction != null)
                    {
                        _resultAction.Invoke(!string.IsNullOrEmpty(DataDictionary.Instance.PlayerID));
                    }
                }
                break;
        }
    }
}
