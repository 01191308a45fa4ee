using System;
using System.Collections.Generic;

namespace Assets.Services.Interface
{
    /// <summary>
    /// Queries over one table: an extreme value of a field (QueryCore) or the records that match
    /// up to two conditions. A form an operator does not implement throws NotSupportedException.
    /// </summary>
    public interface IDataDriverOperator2<T>
    {
        ReturnResult Query(QueryCore core, string keyName, ref T returnValue) { throw new NotSupportedException(); }
        ReturnResult Query(QueryCore core, string keyName, ref T returnValue, string condition1KeyName, string condition1Value) { throw new NotSupportedException(); }
        ReturnResult Query(QueryCore core, string keyName, ref T returnValue, string condition1KeyName, string condition1Value, string condition2KeyName, string condition2Value) { throw new NotSupportedException(); }

        ReturnResult QueryNonCondition(string keyName, List<T> returnValue, string condition1KeyName, string condition1Value) { throw new NotSupportedException(); }
        ReturnResult QueryNonCondition(string keyName, List<T> returnValue, string condition1KeyName, string condition1Value, string condition2KeyName, string condition2Value) { throw new NotSupportedException(); }
    }
}
