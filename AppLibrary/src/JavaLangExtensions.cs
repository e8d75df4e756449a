/*
 * Casts a Java object to a Java-derived type, giving null on mismatch.
 */
using System;
using Java.Lang;

public static class JavaLangExtensions
{
    public static T FromJavaLang<T>(this Java.Lang.Object obj) where T : Java.Lang.Object
    {
        return obj as T;
    }
}
