/*
 * Converts localization entries between LocalizeInfo and LocalizationParams, copying the language
 * ID and the English and Chinese text, and keeps input order.
 */
using Assets.Services.Parameter;
using System.Collections.Generic;
using System.Linq;


namespace Assets.Services.Convertor
{
    public static class LocalizationConverter
    {
        #region scc->sl
        /// <summary>
        /// Appends to paramList without clearing it, so existing entries stay before the converted
        /// ones.
        /// </summary>
        public static void ToParam(List<LocalizeInfo> locs,ref List<LocalizationParams> paramList)
        {
            paramList.AddRange(locs.Select(param => new LocalizationParams()
            {
                LangID = param.LangID,
                EnglishContent = param.EnglishContent,
                ChineseContent = param.ChineseContent,
            }));
        } 
        #endregion

        #region sl->scc
        public static void ToComponent(List<LocalizationParams> paramList, ref List<LocalizeInfo> locs)
        {
            // Emptied first, so locs ends up holding one LocalizeInfo per param, in the same
            // order.
            locs.Clear();
            foreach (LocalizationParams param in paramList)
            {
                LocalizeInfo loc = new LocalizeInfo()
                {
                    LangID = param.LangID,
                    EnglishContent = param.EnglishContent,
                    ChineseContent = param.ChineseContent,
                };
                locs.Add(loc);
            }
        } 
        #endregion
    }
}
