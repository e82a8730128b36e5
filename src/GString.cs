/*
 * Formats strings through one shared static StringBuilder instead of a new builder per call. Each
 * Append overload clears the builder, formats into it and returns a new string. Callers therefore
 * keep their result, while the builder holds only the latest call's text.
 */
using System.Text;

public class GString
{
    static StringBuilder st_Builder = new StringBuilder();

    public static StringBuilder instance
    {
        // Anything written through this property is wiped by the next Append, since every overload
        // first resets Length to 0.
        get { return st_Builder; }
    }

    public static string Append(string format, object arg0)
    {
        st_Builder.Length = 0;
        st_Builder.AppendFormat(format, arg0);
        return st_Builder.ToString();
    }

    public static string Append(string format, object arg0, object arg1)
    {
        st_Builder.Length = 0;
        st_Builder.AppendFormat(format, arg0, arg1);
        return st_Builder.ToString();
    }

    public static string Append(string format, object arg0, object arg1, object arg2)
    {
        st_Builder.Length = 0;
        st_Builder.AppendFormat(format, arg0, arg1, arg2);
        return st_Builder.ToString();
    }

    public static string Append(string format, params object[] args)
    {
        st_Builder.Length = 0;
        st_Builder.AppendFormat(format, args);
        return st_Builder.ToString();
    }
}
