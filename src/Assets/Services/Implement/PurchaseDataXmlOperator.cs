using System;
using System.Xml;
using System.Collections.Generic;
using Assets.Services.Parameter;


namespace Assets.Services.Implement
{
    public sealed class PurchaseDataXmlOperator :
        XmlWrapper,
        Interface.IDataDriverOperator<PurchaseDataParams>
    {
        public PurchaseDataXmlOperator()
        { }

        //============================================================================
        public ReturnResult Read(Int32 keyValue, PurchaseDataParams outValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(string keyValue, PurchaseDataParams outValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(Int32 keyValue, List<PurchaseDataParams> outValueList)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(string keyValue, List<PurchaseDataParams> outValueList)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(ref PurchaseDataParams outValueList)
        {
            throw new NotImplementedException();
        }
        //============================================================================
        public ReturnResult Add(Int32 keyValue, PurchaseDataParams inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(string keyValue, PurchaseDataParams inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(Int32 keyValue, List<PurchaseDataParams> inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(string keyValue, List<PurchaseDataParams> inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(PurchaseDataParams inValueList)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Creates the file first if it does not exist, so a first call can write to a fresh
        /// location. The only value it returns is Success; any exception from the helpers reaches
        /// the caller.
        /// </summary>
        public ReturnResult Add(List<PurchaseDataParams> listParams)
        {
            if (!Existed())
            {
                Create();
            }

            Init();
            Load();

            //Clear the existing root element
            string RootPath = ApplicationName + "/" + PurchaseDataParams.ElementAttribute.RootElement;
            Clear(RootPath);

            //Add root node
            XmlElement RootNode = CreateElement(PurchaseDataParams.ElementAttribute.RootElement);
            // Insert takes a parent path: the new root goes under ApplicationName, and each item
            // below goes under RootPath.
            Insert(RootNode, ApplicationName);

            //Add Element
            foreach (var element in listParams)
            {
                // Each item becomes one element with six attributes. A double such as a Cost of
                // 4.99 is written through string.Format("{0}") as "4.99" under a culture with a
                // dot decimal separator, or as "4,99" under one that uses a comma.
                XmlElement newElement = CreateElement(PurchaseDataParams.ElementAttribute.ElementName);
                newElement.SetAttribute(PurchaseDataParams.ElementAttribute.ElementAttr1_TAType, element.TAType);
                newElement.SetAttribute(PurchaseDataParams.ElementAttribute.ElementAttr2_Cost, string.Format("{0}", element.Cost));
                newElement.SetAttribute(PurchaseDataParams.ElementAttribute.ElementAttr3_Reward, string.Format("{0}", element.Reward));
                newElement.SetAttribute(PurchaseDataParams.ElementAttribute.ElementAttr4_RewardAppleCn, string.Format("{0}", element.RewardAppleCn));
                newElement.SetAttribute(PurchaseDataParams.ElementAttribute.ElementAttr5_RewardAppleAu, string.Format("{0}", element.RewardAppleAu));
                newElement.SetAttribute(PurchaseDataParams.ElementAttribute.ElementAttr6_RewardAppleEnterprise, string.Format("{0}", element.RewardAppleEnterprise));

                Insert(newElement, RootPath);
            }

            Save();

            return ReturnResult.Success;
        }

        /// <summary>
        /// Returns NotReady without loading anything when no file exists. Items reach listParams
        /// only after every element has parsed, so on Failure the caller's list is left as it was.
        /// A node list with zero elements gives Success and adds nothing.
        /// </summary>
        public ReturnResult Read(List<PurchaseDataParams> listParams)
        {
            if (!Existed())
            {
                return ReturnResult.NotReady;
            }

            Init();
            Load();

            string path = ApplicationName + "/" + PurchaseDataParams.ElementAttribute.RootElement + "/" + PurchaseDataParams.ElementAttribute.ElementName;

            //get nodes
            XmlNodeList nodeList = GetElements(path);
            List<PurchaseDataParams> tempParams = new List<PurchaseDataParams>();

            // A null node list, as opposed to an empty one, is reported as Failure.
            if (null != nodeList)
            {
                for (Int32 i = 0; i < nodeList.Count; i++)
                {
                    XmlAttributeCollection attributes = nodeList[i].Attributes;
                    PurchaseDataParams temItem;
                    try
                    {
                        temItem = new PurchaseDataParams
                        {
                            TAType = attributes[PurchaseDataParams.ElementAttribute.ElementAttr1_TAType].Value,
                            Cost = Convert.ToDouble(attributes[PurchaseDataParams.ElementAttribute.ElementAttr2_Cost].Value),
                            Reward = Convert.ToDouble(attributes[PurchaseDataParams.ElementAttribute.ElementAttr3_Reward].Value),
                            RewardAppleCn = Convert.ToDouble(attributes[PurchaseDataParams.ElementAttribute.ElementAttr4_RewardAppleCn].Value),
                            RewardAppleAu = Convert.ToDouble(attributes[PurchaseDataParams.ElementAttribute.ElementAttr5_RewardAppleAu].Value),
                            RewardAppleEnterprise = Convert.ToDouble(attributes[PurchaseDataParams.ElementAttribute.ElementAttr6_RewardAppleEnterprise].Value)
                        };
                    }
                    catch (System.Exception)
                    {
                        tempParams.Clear();
                        return ReturnResult.Failure;
                    }
                    tempParams.Add(temItem);
                }
            }
            else
            {
                //empty nodeList 
                return ReturnResult.Failure;
            }

            // Copying from the temporary list only at this point keeps the read all-or-nothing:
            // three valid elements add exactly three items after whatever listParams already held.
            listParams.AddRange(tempParams);
            tempParams.Clear();
            return ReturnResult.Success;
        }
    }
}
