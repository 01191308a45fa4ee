/*
 * Reads and writes the enemy and tutorial wiki entries as XML elements through helpers inherited
 * from XmlWrapper. All four methods call Init and then Load before touching nodes, and build
 * slash-separated paths from ApplicationName and the type's RootParentElement, RootElement and
 * ElementName. Read gathers the five attributes of each matching element into a local list and
 * hands the entries to the caller only when every one of them parses. Add creates the file if
 * needed, makes sure the parent element exists, runs Clear on the root path, inserts a fresh root,
 * writes one element per item and then calls Save. The enemy and tutorial members differ only in
 * which ElementAttribute names they use.
 */
namespace Assets.Services.Implement
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;

    using Assets.Services.Interface;
    using Assets.Services.Parameter;

    #endregion

    /// <summary>
    /// Provide the data's processor for parameter
    /// </summary>
    public sealed class WikiXmlOperator : XmlWrapper,
                                          IDataDriverOperator<WikiTutorialInfoParams>,
                                          IDataDriverOperator<WikiEnemyInfoParams>
    {
        /// <summary>
        /// Has no setup of its own; each method calls Existed, Init and Load itself.
        /// </summary>
        public WikiXmlOperator()
        {
        }

        /// <summary>
        /// 讀取XML to WikiEnemyInfoParams
        /// </summary>
        /// <param name="outValue"></param>
        /// <returns></returns>
        public ReturnResult Read(List<WikiEnemyInfoParams> outValue)
        {
            // A missing file is reported as FileNotExisted before Init and Load run, with outValue
            // left untouched.
            if (!Existed())
            {
                return ReturnResult.FileNotExisted;
            }
            Init();
            Load();

            // The path runs ApplicationName, then RootParentElement, then RootElement, then
            // ElementName, so it selects the entry elements that sit under the enemy root.
            var path = ApplicationName + "/" + WikiEnemyInfoParams.ElementAttribute.RootParentElement + "/" +
                       WikiEnemyInfoParams.ElementAttribute.RootElement + "/" +
                       WikiEnemyInfoParams.ElementAttribute.ElementName;
            XmlNodeList element = GetElements(path);

            // Entries are gathered locally first, so a failure partway through leaves no partial
            // results in the caller's list.
            var enemyInfoList = new List<WikiEnemyInfoParams>();
            if (element != null)
            {
                for (int i = 0; i < element.Count; i++)
                {
                    XmlAttributeCollection attrC = element[i].Attributes;
                    WikiEnemyInfoParams temp;
                    try
                    {
                        // A missing attribute makes the indexer return null and the .Value access
                        // throw, and a non-numeric LevelID makes Convert.ToInt32 throw; the catch
                        // below handles both cases.
                        temp = new WikiEnemyInfoParams
                                   {
                                       LevelID =
                                           Convert.ToInt32(attrC[WikiEnemyInfoParams.ElementAttribute.Attr1_LevelID].Value),
                                       Title = attrC[WikiEnemyInfoParams.ElementAttribute.Attr2_InfoTitle].Value,
                                       ImageName = attrC[WikiEnemyInfoParams.ElementAttribute.Attr3_ImageName].Value,
                                       Description = attrC[WikiEnemyInfoParams.ElementAttribute.Attr4_Description].Value,
                                       DescriptionForUnlock =
                                           attrC[WikiEnemyInfoParams.ElementAttribute.Attr5_UnlockDescription].Value
                                   };
                    }
                    catch (Exception)
                    {
                        // The whole read stops at the first bad element: the gathered entries are
                        // discarded and UnknowError is returned, so one malformed entry blocks all
                        // the others.
                        enemyInfoList.Clear();
                        return ReturnResult.UnknowError;
                    }
                    enemyInfoList.Add(temp);
                }
            }
            else
            {
                // A null node list counts as an error, while an empty list falls through and
                // returns Successful with nothing added.
                return ReturnResult.UnknowError;
            }

            // Entries are appended after whatever outValue already holds.
            outValue.AddRange(enemyInfoList);
            enemyInfoList.Clear();

            return ReturnResult.Successful;
        }

        /// <summary>
        /// 存檔WikiEnemyInfoParams to XML
        /// </summary>
        /// <param name="inValue"></param>
        /// <returns></returns>
        public ReturnResult Add(List<WikiEnemyInfoParams> inValue)
        {
            // Unlike Read, Add creates a missing file instead of reporting it, so it can start
            // from nothing.
            if (!Existed())
            {
                Create();
            }
            Init();
            Load();
            var path = ApplicationName + "/" + WikiEnemyInfoParams.ElementAttribute.RootParentElement;

            // The parent element is inserted under ApplicationName only when the lookup finds
            // none, so repeated Add calls do not add more parents.
            XmlNodeList parentElementLst = GetElements(path);
            if (parentElementLst == null || parentElementLst.Count == 0)
            {
                XmlElement element = CreateElement(WikiEnemyInfoParams.ElementAttribute.RootParentElement);
                Insert(element, ApplicationName);
            }

            path = ApplicationName + "/" + WikiEnemyInfoParams.ElementAttribute.RootParentElement + "/" +
                   WikiEnemyInfoParams.ElementAttribute.RootElement;

            // Clear on the root path has to run before the new RootElement is inserted at that
            // same path; in the other order it would act on the freshly created root.
            Clear(path);

            XmlElement rootElement = CreateElement(WikiEnemyInfoParams.ElementAttribute.RootElement);
            Insert(rootElement, ApplicationName + "/" + WikiEnemyInfoParams.ElementAttribute.RootParentElement);

            foreach (WikiEnemyInfoParams infoP in inValue)
            {
                XmlElement element = CreateElement(WikiEnemyInfoParams.ElementAttribute.ElementName);
                // LevelID is written with InvariantCulture so the stored digits carry no
                // culture-specific formatting and Convert.ToInt32 in Read can parse them back.
                element.SetAttribute(WikiEnemyInfoParams.ElementAttribute.Attr1_LevelID,
                                     infoP.LevelID.ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(WikiEnemyInfoParams.ElementAttribute.Attr2_InfoTitle, infoP.Title);
                element.SetAttribute(WikiEnemyInfoParams.ElementAttribute.Attr3_ImageName, infoP.ImageName);
                element.SetAttribute(WikiEnemyInfoParams.ElementAttribute.Attr4_Description, infoP.Description);
                element.SetAttribute(WikiEnemyInfoParams.ElementAttribute.Attr5_UnlockDescription, infoP.DescriptionForUnlock);
                // Each entry is inserted under the RootElement just created; an empty inValue
                // still leads to a save with that root and no entries.
                Insert(element, path);
            }

            // Save runs once, after all inserts, and the method has no path that returns a failure
            // status.
            Save();

            return ReturnResult.Successful;
        }

        /// <summary>
        /// 讀取xml to WikiTutorialInfoParams
        /// </summary>
        /// <param name="outValue"></param>
        /// <returns></returns>
        public ReturnResult Read(List<WikiTutorialInfoParams> outValue)
        {
            // Tutorial counterpart of the enemy Read, with the same rules: FileNotExisted for a
            // missing file, UnknowError for a null node list or any bad element, and outValue
            // extended only when every element parses.
            if (!Existed())
            {
                return ReturnResult.FileNotExisted;
            }
            Init();
            Load();

            var path = ApplicationName + "/" + WikiTutorialInfoParams.ElementAttribute.RootParentElement + "/" +
                       WikiTutorialInfoParams.ElementAttribute.RootElement + "/" +
                       WikiTutorialInfoParams.ElementAttribute.ElementName;
            XmlNodeList element = GetElements(path);

            var tutorialInfoList = new List<WikiTutorialInfoParams>();
            if (element != null)
            {
                for (int i = 0; i < element.Count; i++)
                {
                    XmlAttributeCollection attrC = element[i].Attributes;
                    WikiTutorialInfoParams temp;
                    try
                    {
                        temp = new WikiTutorialInfoParams
                                   {
                                       LevelID =
                                           Convert.ToInt32(attrC[WikiTutorialInfoParams.ElementAttribute.Attr1_LevelID].Value),
                                       Title = attrC[WikiTutorialInfoParams.ElementAttribute.Attr2_InfoTitle].Value,
                                       ImageName = attrC[WikiTutorialInfoParams.ElementAttribute.Attr3_ImageName].Value,
                                       Description = attrC[WikiTutorialInfoParams.ElementAttribute.Attr4_Description].Value,
                                       DescriptionForUnlock =
                                           attrC[WikiTutorialInfoParams.ElementAttribute.Attr5_UnlockDescription].Value
                                   };
                    }
                    catch (Exception)
                    {
                        tutorialInfoList.Clear();
                        return ReturnResult.UnknowError;
                    }
                    tutorialInfoList.Add(temp);
                }
            }
            else
            {
                return ReturnResult.UnknowError;
            }

            outValue.AddRange(tutorialInfoList);
            tutorialInfoList.Clear();

            return ReturnResult.Successful;
        }

        /// <summary>
        /// 存檔WikiTutorialInfoParams to XML
        /// </summary>
        /// <param name="inValue"></param>
        /// <returns></returns>
        public ReturnResult Add(List<WikiTutorialInfoParams> inValue)
        {
            // Tutorial counterpart of the enemy Add: creates the file if needed, ensures the
            // tutorial parent element exists, rebuilds the tutorial root from inValue and saves.
            if (!Existed())
            {
                Create();
            }
            Init();
            Load();
            var path = ApplicationName + "/" + WikiTutorialInfoParams.ElementAttribute.RootParentElement;

            XmlNodeList parentElementLst = GetElements(path);
            if (parentElementLst == null || parentElementLst.Count == 0)
            {
                XmlElement element = CreateElement(WikiTutorialInfoParams.ElementAttribute.RootParentElement);
                Insert(element, ApplicationName);
            }

            path = ApplicationName + "/" + WikiTutorialInfoParams.ElementAttribute.RootParentElement + "/" +
                   WikiTutorialInfoParams.ElementAttribute.RootElement;

            Clear(path);

            XmlElement rootElement = CreateElement(WikiTutorialInfoParams.ElementAttribute.RootElement);
            Insert(rootElement, ApplicationName + "/" + WikiTutorialInfoParams.ElementAttribute.RootParentElement);

            foreach (WikiTutorialInfoParams infoP in inValue)
            {
                XmlElement element = CreateElement(WikiTutorialInfoParams.ElementAttribute.ElementName);
                element.SetAttribute(WikiTutorialInfoParams.ElementAttribute.Attr1_LevelID,
                                     infoP.LevelID.ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(WikiTutorialInfoParams.ElementAttribute.Attr2_InfoTitle, infoP.Title);
                element.SetAttribute(WikiTutorialInfoParams.ElementAttribute.Attr3_ImageName, infoP.ImageName);
                element.SetAttribute(WikiTutorialInfoParams.ElementAttribute.Attr4_Description, infoP.Description);
                element.SetAttribute(WikiTutorialInfoParams.ElementAttribute.Attr5_UnlockDescription, infoP.DescriptionForUnlock);
                Insert(element, path);
            }

            Save();

            return ReturnResult.Successful;
        }
    }
}
