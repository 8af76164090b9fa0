/*
 * Delegate types for void procedures with up to two parameters and functions with up to one.
 */
namespace SelleZo.Utils
{
	public delegate void ProcedureDelegate();
	public delegate void ProcedureDelegate<T>(T param);
	public delegate void ProcedureDelegate<T1,T2>(T1 param1, T2 param2);

	public delegate T FunctionDelegate<T>();
	public delegate T FunctionDelegate<T, A>(A param);
}
