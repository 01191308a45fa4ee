/*
 * Loads and saves localization entries as XML elements through XmlWrapper, each element holding an
 * ID, English text and Chinese text as attributes. Read parses all elements into a private list
 * and hands them to the caller only if every element has all three attributes. Add calls Clear on
 * the root path, inserts a new root element with one child per entry, and saves.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Assets.Services.Interface;
using Assets.Services.Parameter;
using UnityEngine;

#region
#endregion

namespace Assets.Services.Implement
{
    public sealed class LocalizationXmlOperator : XmlWrapper, IDataDriverOperator<LocalizationParams>
    {
        public LocalizationXmlOperator()
        {
        }

        #region IDataDriverOperator<LocalizationParams> members

        /// <summary>
        /// Returns ST_DATA_INIT_FAIL when the file is absent, ERROR when the node query returns
        /// null or an element lacks an attribute, and SR_SUCCESS otherwise, including when there
        /// are zero elements.
        /// </summary>
        public ReturnResult Read(List<LocalizationParams> outValue)
        {
            if (!Existed())
            {
                return ReturnResult.ST_DATA_INIT_FAIL;
            }

            Init();
            Load();

            string strLocation = ApplicationName + "/" + LocalizationParams.ElementAttribute.RootElement + "/" +
                                 LocalizationParams.ElementAttribute.ElementName;
            XmlNodeList xmlNodeList = GetElements(strLocation);
            List<LocalizationParams> tempOutValue = new List<LocalizationParams>();
            if (xmlNodeList != null)
            {
                for (int i = 0; i < xmlNodeList.Count; i++)
                {
                    XmlNode x = xmlNodeList[i];
                    XmlAttributeCollection xmlAttributeCollection = x.Attributes;
                    LocalizationParams localizationParams;
                    // No value is parsed here, so the expected failure is a NullReferenceException
                    // from a missing attribute or attribute collection. The catch discards the
                    // partial list, leaving outValue untouched.
                    try
                    {
                        localizationParams =
                            new LocalizationParams
                                {
                                    LangID =
                                        xmlAttributeCollection[LocalizationParams.ElementAttribute.ElementAttr1_ID].
                                            Value,
                                    EnglishContent =
                                        xmlAttributeCollection[LocalizationParams.ElementAttribute.ElementAttr2_Eng].
                                            Value,
                                    ChineseContent =
                                        xmlAttributeCollection[LocalizationParams.ElementAttribute.ElementAttr3_Chs].
                                            Value
                                };
                    }
                    catch (Exception)
                    {
                        tempOutValue.Clear();
                        return ReturnResult.ERROR;
                    }

                    tempOutValue.Add(localizationParams);
                }
            }
            else
            {
                return ReturnResult.ERROR;
            }

            // outValue is extended only after the loop completes, and any entries it already held
            // stay ahead of the new ones.
            outValue.AddRange(tempOutValue);
            tempOutValue.Clear();

            return ReturnResult.SR_SUCCESS;
        }

        /// <summary>
        /// Creates the file if needed, then rewrites the localization section from inValue in list
        /// order and saves once at the end.
        /// </summary>
        public ReturnResult Add(List<LocalizationParams> inValue)
        {
            if (!Existed())
            {
                Create();
            }

            Init();
            Load();

            string strLocation = ApplicationName + "/" + LocalizationParams.ElementAttribute.RootElement;

            // Clear on the root path comes before the new root is inserted under ApplicationName,
            // and the entries are then inserted at that path.
            Clear(strLocation);

            XmlElement xmlElementRoot = CreateElement(LocalizationParams.ElementAttribute.RootElement);
            Insert(xmlElementRoot, ApplicationName);

            foreach (LocalizationParams localizationParams in inValue)
            {
                XmlElement xmlElement = CreateElement(LocalizationParams.ElementAttribute.ElementName);

                // Values are written as given; no \x escaping or decoding is applied on this path.
                xmlElement.SetAttribute(LocalizationParams.ElementAttribute.ElementAttr1_ID,
                                        localizationParams.LangID);
                xmlElement.SetAttribute(LocalizationParams.ElementAttribute.ElementAttr2_Eng,
                                        localizationParams.EnglishContent);
                xmlElement.SetAttribute(LocalizationParams.ElementAttribute.ElementAttr3_Chs,
                                        localizationParams.ChineseContent);

                Insert(xmlElement, strLocation);
            }

            Save();

            return ReturnResult.SR_SUCCESS;
        }

        #endregion
    }
}
