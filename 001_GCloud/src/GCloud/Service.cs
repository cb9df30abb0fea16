/*
 * Delegate signatures marked cdecl so they can be marshalled as native function pointers. All but
 * LogDelegate take a 64-bit object id and an ANSI function-name string ahead of their payload. Any
 * instance handed to native code must stay referenced for as long as native code may call it, or
 * the garbage collector can reclaim it.
 */
using System.Runtime.InteropServices;
using System;

namespace GCloud
{
    /// <summary>
    /// The message arrives as a raw pointer rather than a marshalled string, so the handler
    /// converts it itself.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
    internal delegate void LogDelegate(ADebug.LogPriority pri, IntPtr msg);

    [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
    internal delegate void ApolloSendStructDelegate(UInt64 objectId, [MarshalAs(UnmanagedType.LPStr)]string function, IntPtr param);

    [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
    internal delegate void ApolloSendResultStructDelegate(UInt64 objectId, [MarshalAs(UnmanagedType.LPStr)]string function, IntPtr resultBuffer, Int32 size);

    /// <summary>
    /// Carries two pointer and size pairs: first a result buffer, then a data buffer.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
    internal delegate void ApolloSendResultStructBufferDelegate(UInt64 objectId, [MarshalAs(UnmanagedType.LPStr)]string function, IntPtr resultBuffer, Int32 resultSize, IntPtr buffer, Int32 size);

    [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
    internal delegate void ApolloSendMessageDelegate(UInt64 objectId, [MarshalAs(UnmanagedType.LPStr)]string function, [MarshalAs(UnmanagedType.LPStr)]string param);

    [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
    internal delegate void ApolloSendBufferDelegate(UInt64 objectId, [MarshalAs(UnmanagedType.LPStr)]string function, IntPtr buffer, int size);

    [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
    internal delegate void ApolloSendResultBufferDelegate(UInt64 objectId, [MarshalAs(UnmanagedType.LPStr)]string function, Int32 result, IntPtr buffer, Int32 size);

    [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
    internal delegate void ApolloSendResultDelegate(UInt64 objectId, [MarshalAs(UnmanagedType.LPStr)]string function, Int32 result);
}
