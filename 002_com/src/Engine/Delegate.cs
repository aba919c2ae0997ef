/*
 * Declares generic delegate types that take zero to six arguments; in each FuncN the first N type
 * parameters are the argument types and the last is the return type.
 */
namespace Engine
{
    public delegate T1 Func0<T1>();
    public delegate T2 Func1<T1, T2>(T1 param);
    public delegate T3 Func2<T1, T2, T3>(T1 param1, T2 param2);
    public delegate T4 Func3<T1, T2, T3, T4>(T1 param1, T2 param2, T3 param3);
    public delegate T5 Func4<T1, T2, T3, T4, T5>(T1 param1, T2 param2, T3 param3, T4 param4);
    public delegate T6 Func5<T1, T2, T3, T4, T5, T6>(T1 param1, T2 param2, T3 param3, T4 param4, T5 param5);
    public delegate T7 Func6<T1, T2, T3, T4, T5, T6, T7>(T1 param1, T2 param2, T3 param3, T4 param4, T5 param5, T6 param6);
}
