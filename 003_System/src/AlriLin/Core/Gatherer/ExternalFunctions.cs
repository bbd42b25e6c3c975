using System.Web;
using System.Xml.XPath;

namespace AlriLin.Core.Gatherer
{
    /// <summary>
    /// generic data and means to operate with external functions
    /// </summary>
    public interface IExternalFunctionsProvider
    {
        /// <summary>
        /// accepts an parameterized external operation name and returns a corresponding instance
        /// </summary>
        /// <param name="functionName">name of the exteral function to be resolved</param>
        /// <returns>an instance implementing <see cref="IExternalFunction"/></returns>
        /// <exception cref="GathererExecutionException">something has gone wrong</exception>
        IExternalFunction ResolveFunction(string functionName);
    }

    /// <summary>
    /// gathering engine external function
    /// </summary>
    public interface IExternalFunction
    {
        /// <summary>
        /// initializes and registers the parameter for subsequent <see cref="Invoke"/> call
        /// <para>
        /// must not throw any exception
        /// </para>
        /// </summary>
        void Init();

        /// <summary>
        /// sets parameters before the function is invoked
        /// <para>
        /// are do not need to be resolved by implementer until the call to <see cref="Invoke"/> is made
        /// </para>
        /// </summary>
        /// <param name="paramName">name to relate to</param>
        /// <param name="value">value, can be <see langword="null"/></param>
        void SetParameterValue(string paramName, object value);

        /// <summary>
        /// performs the actual function execution
        /// </summary>
        /// <exception cref="GathererExecutionException">thrown upon error</exception>
        void Invoke();

        /// <summary>
        /// return taret parameter value after calling <see cref="Invoke"/>
        /// </summary>
        /// <param name="paramName">target name to relate to</param>
        /// <returns>parameter instance or <see langword="null"/></returns>
        object GetParameterValue(string paramName);
    }
}
