/*
 * Fills a fixed set of pre-built leaderboard rows from a list of friend records and lays them out
 * on screen. ShowFriends fills as many rows as both lists allow and hides the rest. It tints the
 * row whose ID matches the current social ID and decodes each base64 icon into a texture. It then
 * either stacks the rows at a regular gap with an invite button below, or, when six or more rows
 * are filled and the current user is among them, shows a divider and lowers rows 3 to 5.
 * UpdateLife later hides one row's heart by index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Assets
{
    [Serializable]
    public class FriendListScript : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Scene references for one row, assigned in the inspector; ShowFriends toggles and fills
        /// these for each row.
        /// </summary>
        [Serializable]
        public class LeadBoardUserElement
        {
            public UnityEngine.GameObject ElementObject;
            public UILabel Number;
            public UILabel UserName;
            public UILabel UserScore;
            public UnityEngine.GameObject LifeHeart;
            public UnityEngine.GameObject IconDefault;
            public UnityEngine.GameObject IconTexture;
        }

        /// <summary>
        /// One leaderboard entry as passed to ShowFriends; IconBuffer is a base64-encoded image or
        /// null, and SendLifeFlag decides whether the row's heart is shown.
        /// </summary>
        public class FriendData
        {
            public string UserID;
            public string UserName;
            public int UserNumber;
            public int UserScore;
            public string IconBuffer;
            public bool SendLifeFlag;
        }

        /// <summary>
        /// Rows in screen order, where index i shows friendDatas[i]. The six-or-more layout in
        /// ShowFriends uses indexes 3 to 5 directly, so that path needs at least six elements.
        /// </summary>
        public List<LeadBoardUserElement> UserElements;
        public UnityEngine.GameObject InviteFriendsButton;
        public UISprite LineElement;

        /// <summary>
        /// TopY and Ygap give a row's regular y as TopY - Ygap * i; for i = 4 that is 30 - 240 =
        /// -210.
        /// </summary>
        private const float TopY = 30.0f;
        private const float Ygap = 60.0f;
        private const float LineHeight = 20;

        /// <summary>
        /// Rows of other players use this yellow; SelfColor, a light blue, marks the row matching
        /// currentSocialID.
        /// </summary>
        private static readonly UnityEngine.Color DefaultColor = new UnityEngine.Color(255 / 255f, 217 / 255f, 0 / 255f);
        private static readonly UnityEngine.Color SelfColor = new UnityEngine.Color(164 / 255f, 247 / 255f, 1);

        public void ShowFriends(List<FriendData> friendDatas, string currentSocialID)
        {
            // Set when a filled row belongs to the current user; it picks the layout at the end.
            var selfChange = false;
            int colorChangeUnCount;
            // The number of rows to fill is the smaller of the two counts: 8 friends with 6 rows
            // gives 6, and 2 friends with 6 rows gives 2. A null friendDatas throws here.
            if (friendDatas.Count > UserElements.Count)
            {
                colorChangeUnCount = UserElements.Count;
            }
            else
            {
                colorChangeUnCount = friendDatas.Count;
            }

            for (var i = 0; i < UserElements.Count; i++)
            {
                if (i < colorChangeUnCount)
                {
                    UserElements[i].ElementObject.SetActive(true);
                    // Ordinal, case-insensitive comparison; a null currentSocialID only matches a
                    // null UserID.
                    if (string.Compare(currentSocialID, friendDatas[i].UserID, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        UserElements[i].UserName.color = SelfColor;
                        UserElements[i].UserScore.color = SelfColor;
                        selfChange = true;
                    }
                    else
                    {
                        UserElements[i].UserName.color = DefaultColor;
                        UserElements[i].UserScore.color = DefaultColor;
                    }

                    UserElements[i].LifeHeart.SetActive(friendDatas[i].SendLifeFlag);
                    UserElements[i].UserName.text = friendDatas[i].UserName;
                    UserElements[i].Number.text = friendDatas[i].UserNumber.ToString(CultureInfo.InvariantCulture);
                    UserElements[i].UserScore.text = friendDatas[i].UserScore.ToString(CultureInfo.InvariantCulture);

                    // A new texture is made for each filled row on every call; LoadImage replaces
                    // the initial 128 x 128 size with the decoded image's size. A malformed base64
                    // string throws from Convert.FromBase64String rather than reaching the
                    // default-icon branch.
                    var texture2D = new UnityEngine.Texture2D(128, 128);
                    if (friendDatas[i].IconBuffer != null && texture2D.LoadImage(Convert.FromBase64String(friendDatas[i].IconBuffer)))
                    {
                        // Images under 50 pixels on either side fall back to the default icon, for
                        // example a 48 x 64 image.
                        if (texture2D.height < 50 || texture2D.width < 50)
                        {
                            UserElements[i].IconDefault.SetActive(true);
                            UserElements[i].IconTexture.SetActive(false);
                        }
                        else
                        {
                            UserElements[i].IconDefault.SetActive(false);
                            UserElements[i].IconTexture.SetActive(true);
                            UserElements[i].IconTexture.GetComponent<UITexture>().mainTexture = texture2D;
                        }
                    }
                    else
                    {
                        // On a missing icon or a failed decode, the default icon shows.
                        UserElements[i].IconDefault.SetActive(true);
                        UserElements[i].IconTexture.SetActive(false);
                    }
                }
                else
                {
                    // Rows beyond the filled count are hidden but keep their old text and
                    // position.
                    UserElements[i].ElementObject.SetActive(false);
                }
            }
            // Regular layout: fewer than six filled rows, or six or more without the current user
            // among them. Neither branch moves rows 0 to 2.
            if (colorChangeUnCount < 6 || (colorChangeUnCount >= 6 && !selfChange))
            {
                InviteFriendsButton.SetActive(false);
                LineElement.gameObject.SetActive(false);
                // Puts rows 3 onward back into their regular slots, undoing the lowered positions
                // the other branch may have set on an earlier call.
                for(var i = 3; i < colorChangeUnCount; i++)
                    UserElements[i].ElementObject.transform.localPosition = new UnityEngine.Vector3(UserElements[i].ElementObject.transform.localPosition.x,
                        (TopY - (Ygap * i)), UserElements[i].ElementObject.transform.localPosition.z);
                // The invite button takes the slot right after the last filled row: with 2 rows it
                // sits at 30 - 60 * 2 = -90.
                if(colorChangeUnCount < 6)
                {
                    InviteFriendsButton.SetActive(true);
                    InviteFriendsButton.transform.localPosition = new UnityEngine.Vector3(InviteFriendsButton.transform.localPosition.x,
                                                                                            (TopY - (Ygap * colorChangeUnCount)), InviteFriendsButton.transform.localPosition.z);
                }
            }
            else
            {
                // Six or more rows including the current user: each of rows 3 to 5 sits 20 below
                // its regular slot (-150, -210, -270 become -170, -230, -290), leaving room for
                // the divider line.
                LineElement.gameObject.SetActive(true);
                InviteFriendsButton.SetActive(false);
                UserElements[3].ElementObject.transform.localPosition = new UnityEngine.Vector3(UserElements[3].ElementObject.transform.localPosition.x,
                            -170, UserElements[3].ElementObject.transform.localPosition.z);

                UserElements[4].ElementObject.transform.localPosition = new UnityEngine.Vector3(UserElements[4].ElementObject.transform.localPosition.x,
                    -230, UserElements[4].ElementObject.transform.localPosition.z);

                UserElements[5].ElementObject.transform.localPosition = new UnityEngine.Vector3(UserElements[5].ElementObject.transform.localPosition.x,
                    -290, UserElements[5].ElementObject.transform.localPosition.z);
            }
        }

        /// <summary>
        /// Hides one row's heart after a life is sent; index must be within UserElements.
        /// </summary>
        public void UpdateLife(int index)
        {
            UserElements[index].LifeHeart.SetActive(false);
        }
    }
}
