/*
 * Converts level hint records field by field between HintData and LevelHintParams, in both
 * directions. Both methods map the same eight fields and keep input order, so a round trip keeps
 * every value.
 */
using static Assets.Scripts._SharedData.LevelHintData;
using Assets.Services.Parameter;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Services.Convertor
{
    public static class LevelHintConverter
    {
        #region scc->sl
        /// <summary>
        /// Appends to outList without clearing it, so any entries already there stay ahead of the
        /// newly converted hints.
        /// </summary>
        public static void ToParam(List<HintData> inParam,ref List<LevelHintParams> outList)
        {
            outList.AddRange(inParam.Select(data=>new LevelHintParams() { 
              LevelID=data.LevelID,
              Reusable=data.Reusable,
              ShowInWiki=data.ShowInWiki,
              AlwaysShowAtThisLevel=data.AlwaysShowAtThisLevel,
              Title=data.Title,
              Description=data.Description,
              UnlockDescription=data.UnlockDescription,
              ImageName=data.ImageName
            }));
        } 
        #endregion

        #region sl->scc
        public static void ToComponent(List<LevelHintParams> inParam, ref List<HintData> outList)
        {
            // Clearing first leaves exactly one hint per input entry, so 3 params give 3 hints
            // whatever outList held before.
            outList.Clear();
            outList.AddRange(inParam.Select(param => new HintData()
            {
                LevelID=param.LevelID,
                Reusable=param.Reusable,
                ShowInWiki=param.ShowInWiki,
                AlwaysShowAtThisLevel=param.AlwaysShowAtThisLevel,
                Title=param.Title,
                Description=param.Description,
                UnlockDescription=param.UnlockDescription,
                ImageName=param.ImageName,
            }));
        } 
        #endregion
    }
}
