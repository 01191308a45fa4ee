/*
 * Copies enemy and tutorial wiki entries between the shared BaseInfo form and the two parameter
 * types, field by field, with UnlockDescription mapped to DescriptionForUnlock and back. The
 * ToParam overloads append to the list they are handed, while the ToComponent overloads first
 * empty their target list, so only ToComponent replaces earlier contents.
 */
using static Assets.Scripts._SharedData.Encylopedia;
using Assets.Services.Parameter;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Services.Convertor
{
    public static class WikiConverter
    {
        /// <summary>
        /// Appends one WikiEnemyInfoParams per BaseInfo, in input order; existing entries stay, so
        /// 3 infos added to a list already holding 2 leave 5.
        /// </summary>
        public static void ToParam(List<BaseInfo> infos, ref List<WikiEnemyInfoParams> paramList)
        {
            paramList.AddRange(infos.Select(info => new WikiEnemyInfoParams
            {
                LevelID = info.LevelID,
                Title = info.Title,
                ImageName = info.ImageName,
                Description = info.Description,
                DescriptionForUnlock = info.UnlockDescription,
            }));
        }

        public static void ToParam(List<BaseInfo> infos, ref List<WikiTutorialInfoParams> paramList)
        {
            paramList.AddRange(infos.Select(info => new WikiTutorialInfoParams
            {
                LevelID = info.LevelID,
                Title = info.Title,
                ImageName = info.ImageName,
                Description = info.Description,
                DescriptionForUnlock = info.UnlockDescription,
            }));
        }

        /// <summary>
        /// Clears infos before filling it, so afterwards it holds exactly one BaseInfo per tutorial
        /// param, in the same order; an empty paramList leaves infos empty.
        /// </summary>
        public static void ToComponent(List<WikiTutorialInfoParams> paramList, ref List<BaseInfo> infos)
        {
            infos.Clear();
            infos.AddRange(paramList.Select(param => new BaseInfo
            {
                LevelID = param.LevelID,
                Title = param.Title,
                ImageName = param.ImageName,
                Description = param.Description,
                UnlockDescription = param.DescriptionForUnlock
            }));
        }

        public static void ToComponent(List<WikiEnemyInfoParams> paramList, ref List<BaseInfo> infos)
        {
            infos.Clear();
            infos.AddRange(paramList.Select(param => new BaseInfo
            {
                LevelID = param.LevelID,
                Title = param.Title,
                ImageName = param.ImageName,
                Description = param.Description,
                UnlockDescription = param.DescriptionForUnlock
            }));
        }
    }
}
