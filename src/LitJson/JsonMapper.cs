/*
 * Declares a member metadata record (member info, field flag, type) and delegate shapes that write
 * a value to a JsonWriter, convert an imported value, or create an IJsonWrapper.
 */
using System;
using System.Reflection;


namespace LitJson
{
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }


    internal delegate void ExporterFunc (object obj, JsonWriter writer);
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);

	internal delegate Object ImporterFunc (Object input);
	public delegate TValue ImporterFunc<TJson, TValue> (TJson input);

    public delegate IJsonWrapper WrapperFactory ();
}
