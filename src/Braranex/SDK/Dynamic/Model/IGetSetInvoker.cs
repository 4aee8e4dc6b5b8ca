/*
 * Disposable holder of a target object, a property name, and MethodInfo values for getting and
 * setting it.
 */
namespace Braranex.SDK.Dynamic.Model
{
    using System;
    using System.Reflection;

    public interface IGetSetInvoker : IDisposable
    {
        #region Properties

        object ReferenceClass { get; }
        string PropertyName { get; }
        MethodInfo GetMethod { get; }
        MethodInfo SetMethod { get; }
        #endregion Properties

    }
}
