using System;
using System.Collections.Generic;

namespace Assets.Services.Interface
{
    /// <summary>
    /// Reads and writes the records of one table. Each operator implements the forms its table
    /// supports; a form it does not implement throws NotSupportedException.
    /// </summary>
    public interface IDataDriverOperator<T>
    {
        ReturnResult Read(int keyValue, T outValue) { throw new NotSupportedException(); }
        ReturnResult Read(string keyValue, T outValue) { throw new NotSupportedException(); }
        ReturnResult Read(int keyValue, List<T> outValueList) { throw new NotSupportedException(); }
        ReturnResult Read(string keyValue, List<T> outValueList) { throw new NotSupportedException(); }
        ReturnResult Read(ref T outValue) { throw new NotSupportedException(); }
        ReturnResult Read(List<T> outValue) { throw new NotSupportedException(); }

        ReturnResult Add(int keyValue, T inValue) { throw new NotSupportedException(); }
        ReturnResult Add(string keyValue, T inValue) { throw new NotSupportedException(); }
        ReturnResult Add(T inValue) { throw new NotSupportedException(); }
        ReturnResult Add(int keyValue, List<T> inValue) { throw new NotSupportedException(); }
        ReturnResult Add(string keyValue, List<T> inValue) { throw new NotSupportedException(); }
        ReturnResult Add(List<T> inValue) { throw new NotSupportedException(); }
    }
}
