/*
 * Reads and writes one pair of revival cost integers, stored as attributes on a single XML element
 * under ApplicationName/RootName/NodeName. Both methods call Init and then Load before they touch
 * the document. Read returns Fail when the file is missing or the element query finds nothing, and
 * otherwise fills outValue from the first matching node. Add creates the file if needed, clears
 * and rebuilds the root element, writes the pair and then saves.
 */
using UnityEngine;
using System.Xml;
using Assets.Services.Parameter;

namespace Assets.Services.Implement
{
    public sealed class RevivalCostXmlOperator : XmlWrapper, Interface.IDataDriverOperator<RevivalCostParams>
    {
        #region Implementation of IDataDriverOperator<RevivalCostParams>

        public ReturnResult Read(ref RevivalCostParams outValue)
        {
            if (!Existed())
            {
                return ReturnResult.Fail;
            }

            Init();
            Load();

            string structMemebersPath = ApplicationName + "/" + RevivalCostParams.XMLField.RootName + "/" + RevivalCostParams.XMLField.NodeName;
            XmlNodeList nodes = GetElements(structMemebersPath);

            if (nodes == null) return ReturnResult.Fail;
            if (nodes.Count == 0)
            {
                UnityEngine.Debug.LogWarning("Xml is empty:" + FilePath);
                return ReturnResult.Fail;
            }
            // Only the first node is read, so any further NodeName elements under the root are
            // ignored.
            XmlNode memberNode = nodes[0];
            XmlAttributeCollection attris = memberNode.Attributes;
            // If the node has no attributes, outValue keeps whatever it held on entry, and Success
            // is still returned.
            if (attris != null)
            {
               
                outValue = new RevivalCostParams();
                // Convert.ToInt32 throws a FormatException on text that is not an integer, so a
                // malformed value ends Read with an exception rather than Fail.
                outValue.revivalA = System.Convert.ToInt32(attris[RevivalCostParams.XMLField.Field1_RevivalA].Value);
                outValue.revivalB = System.Convert.ToInt32(attris[RevivalCostParams.XMLField.Field2_RevivalB].Value);

            }

            return ReturnResult.Success;
        }

        public ReturnResult Add(RevivalCostParams inValue)
        {
            if (!Existed())
            {
                Create();
            }

            Init();
            Load();

            string structRootPath = ApplicationName + "/" + RevivalCostParams.XMLField.RootName;

            // Clear runs on the root path before a fresh root element is inserted under
            // ApplicationName, so the element inserted below ends up under the newly built root.
            Clear(structRootPath);

            XmlElement structRootElement = CreateElement(RevivalCostParams.XMLField.RootName);
            Insert(structRootElement, ApplicationName);

            XmlElement structElement = CreateElement(RevivalCostParams.XMLField.NodeName);

            structElement.SetAttribute(RevivalCostParams.XMLField.Field1_RevivalA, inValue.revivalA.ToString());
            structElement.SetAttribute(RevivalCostParams.XMLField.Field2_RevivalB, inValue.revivalB.ToString());
           

            Insert(structElement, structRootPath);
            // Nothing is persisted until Save, after both attributes are set and the element is
            // inserted.
            Save();

            return ReturnResult.Success;
        }

        #endregion

    }//class

}//namespace
