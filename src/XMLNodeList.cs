/*
 * An ArrayList of XMLNodes used as a stack: Push appends and returns the new count, and Pop
 * removes and returns the last node, or null when the list is empty.
 */
using System.Collections;

public class XMLNodeList : ArrayList
{
    public XMLNodeList()
    { }

    public XMLNode Pop()
    {
        if (Count == 0)
            return null;

        XMLNode _returnNode = null;
        _returnNode = (XMLNode)this[Count - 1];
        Remove(_returnNode);

        return _returnNode;
    }

    public int Push(XMLNode item)
    {
        Add(item);
        return Count;
    }
}
