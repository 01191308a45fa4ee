/*
 * Loads and saves level hints as XML elements through XmlWrapper. Each element carries eight
 * attributes: a level number, three flags stored as 0 or 1, and four text fields. Read parses
 * every element into a private list and copies it into the caller's list only when all elements
 * succeed, so a failure leaves outValue unchanged. Add creates the file if it does not exist,
 * calls Clear on the root path, inserts a new root element with one child per hint, then saves.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Assets.Services.Interface;
using Assets.Services.Parameter;

#endregion

namespace Assets.Services.Implement
{
    public sealed class LevelHintXmlOperator : XmlWrapper, IDataDriverOperator<LevelHintParams>
    {
        public LevelHintXmlOperator()
        {
        }

        #region IDataDriverOperator<LevelHintParams> members

        /// <summary>
        /// Returns ST_DATA_INIT_FAIL if the file is absent, ERROR if the element query returns null
        /// or any element fails to parse, and SR_SUCCESS otherwise. An empty node list counts as
        /// success and adds nothing.
        /// </summary>
        public ReturnResult Read(List<LevelHintParams> outValue)
        {
            if (!Existed())
            {
                return ReturnResult.ST_DATA_INIT_FAIL;
            }

            Init();
            Load();

            string strLocation = ApplicationName + "/" + LevelHintParams.ElementAttribute.RootElement + "/" +
                                 LevelHintParams.ElementAttribute.ElementName;
            XmlNodeList xmlNodeList = GetElements(strLocation);
            List<LevelHintParams> tempOutValue = new List<LevelHintParams>();
            if (xmlNodeList != null)
            {
                for (int i = 0; i < xmlNodeList.Count; i++)
                {
                    XmlNode x = xmlNodeList[i];
                    XmlAttributeCollection xmlAttributeCollection = x.Attributes;
                    LevelHintParams levelHintParams;
                    // The try covers the whole initializer. A missing attribute collection or
                    // attribute raises a NullReferenceException, and a non-numeric value raises a
                    // FormatException. Either one ends the read with ERROR after discarding what
                    // was parsed so far.
                    try
                    {
                        // Flags are read as integers and become bool through != 0, so "2" also
                        // gives true. Text attributes are taken as they are.
                        levelHintParams = new LevelHintParams
                                          {
                                              LevelID =
                                                  Convert.ToInt32(
                                                      xmlAttributeCollection[LevelHintParams.ElementAttribute.Attr1_LevelID
                                                          ].Value),
                                              Reusable =
                                                  Convert.ToInt32(
                                                      xmlAttributeCollection[LevelHintParams.ElementAttribute.Attr2_Reusable
                                                          ].Value) != 0,
                                              ShowInWiki =
                                                  Convert.ToInt32(
                                                      xmlAttributeCollection[
                                                          LevelHintParams.ElementAttribute.Attr3_ShowInWiki].Value) != 0,
                                              AlwaysShowAtThisLevel =
                                                  Convert.ToInt32(
                                                      xmlAttributeCollection[
                                                          LevelHintParams.ElementAttribute.Attr4_AlwaysShowAtThisLevel
                                                          ].Value) != 0,
                                              Title =
                                                  xmlAttributeCollection[LevelHintParams.ElementAttribute.Attr5_Title
                                                      ].Value,
                                              Description =
                                                  xmlAttributeCollection[LevelHintParams.ElementAttribute.Attr6_Description
                                                      ].Value,
                                              ImageName =
                                                  xmlAttributeCollection[LevelHintParams.ElementAttribute.Attr7_ImageName
                                                      ].Value,
                                              UnlockDescription =
                                                  xmlAttributeCollection[
                                                      LevelHintParams.ElementAttribute.Attr8_UnlockDescription].Value
                                          };
                    }
                    catch (Exception)
                    {
                        tempOutValue.Clear();
                        return ReturnResult.ERROR;
                    }

                    tempOutValue.Add(levelHintParams);
                }
            }
            else
            {
                return ReturnResult.ERROR;
            }

            // This line is reached only when every element parsed, so outValue receives the
            // complete set or nothing.
            outValue.AddRange(tempOutValue);
            tempOutValue.Clear();

            return ReturnResult.SR_SUCCESS;
        }

        /// <summary>
        /// Rewrites the hint section from inValue and saves. An empty list leaves just an empty
        /// root element.
        /// </summary>
        public ReturnResult Add(List<LevelHintParams> inValue)
        {
            if (!Existed())
            {
                Create();
            }

            Init();
            Load();

            string strLocation = ApplicationName + "/" + LevelHintParams.ElementAttribute.RootElement;

            // Clear on the root path comes before the new root is inserted, and the hint elements
            // are inserted at that same path afterwards.
            Clear(strLocation);

            XmlElement xmlElementRoot = CreateElement(LevelHintParams.ElementAttribute.RootElement);
            Insert(xmlElementRoot, ApplicationName);

            foreach (LevelHintParams levelHintParams in inValue)
            {
                XmlElement xmlElement = CreateElement(LevelHintParams.ElementAttribute.ElementName);

                xmlElement.SetAttribute(LevelHintParams.ElementAttribute.Attr1_LevelID,
                                        levelHintParams.LevelID.ToString(CultureInfo.InvariantCulture));
                // Convert.ToInt32 on a bool gives 1 or 0, the form Read turns back into a bool
                // with != 0.
                xmlElement.SetAttribute(LevelHintParams.ElementAttribute.Attr2_Reusable,
                                        Convert.ToInt32(levelHintParams.Reusable).ToString(CultureInfo.InvariantCulture));
                xmlElement.SetAttribute(LevelHintParams.ElementAttribute.Attr3_ShowInWiki,
                                        Convert.ToInt32(levelHintParams.ShowInWiki).ToString(
                                            CultureInfo.InvariantCulture));
                xmlElement.SetAttribute(LevelHintParams.ElementAttribute.Attr4_AlwaysShowAtThisLevel,
                                        Convert.ToInt32(levelHintParams.AlwaysShowAtThisLevel).ToString(
                                            CultureInfo.InvariantCulture));
                xmlElement.SetAttribute(LevelHintParams.ElementAttribute.Attr5_Title, levelHintParams.Title);
                xmlElement.SetAttribute(LevelHintParams.ElementAttribute.Attr6_Description, levelHintParams.Description);
                xmlElement.SetAttribute(LevelHintParams.ElementAttribute.Attr7_ImageName, levelHintParams.ImageName);
                xmlElement.SetAttribute(LevelHintParams.ElementAttribute.Attr8_UnlockDescription,
                                        levelHintParams.UnlockDescription);

                Insert(xmlElement, strLocation);
            }

            // Save runs once after the loop, so an exception while building elements skips it.
            Save();

            return ReturnResult.SR_SUCCESS;
        }

        #endregion
    }
}
