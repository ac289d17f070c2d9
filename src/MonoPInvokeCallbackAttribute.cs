/*
 * Marker attribute taking a delegate type; its constructor stores nothing.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
	public MonoPInvokeCallbackAttribute(Type type) { }
}
