/*
 * Holds a list of typed parameter records, each a ParamType tag with three free-form strings. It
 * is a serializable data component that SharedDataBase binds from its children and fills when it
 * loads its tables.
 */
using System;
using System.Collections.Generic;


namespace Assets.Scripts._SharedData
{
    public class SpecialParamData : IData
    {
        [Serializable]
        public enum ParamType
        {
            Slowbullet,
            Garlic,
            Fishman,
            Hunter,
            Priest3,
            Fang,
            AppSetting,
            Debris,
            BillBoard01,
            BillBoard02,
            BillBoard03,
        }
        [Serializable]
        public class ParamStruct
        {
            public ParamType InnerType;
            /// <summary>
            /// 原来的key属性值
            /// 现在不再用于Key，不用于跳转
            /// </summary> 
            public string Param1;
            /// <summary>
            /// 原来的kwargs属性值
            /// 现在不再用于args參數
            /// </summary>
            public string Param2;
            /// <summary>
            /// 原来的value属性值
            /// 现在用于装饰标志CSV结构
            /// </summary>
            public string Param3;        
        }

        /// <summary>
        /// Passed by ref to SpecialParamConverter.ToComponent in SharedDataBase.LoadSpecailParam;
        /// when that read fails, the list keeps whatever it held before.
        /// </summary>
        public List<ParamStruct> Data;
    }
}
