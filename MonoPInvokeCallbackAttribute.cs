/*
 * Attribute that takes a Type at construction and keeps it in a private field.
 */
using System;

public class MonoPInvokeCallbackAttribute : System.Attribute
{
    private Type type;
    public MonoPInvokeCallbackAttribute(Type t) { type = t; }
}
