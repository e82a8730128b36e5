/*
 * A parsed XML element stored as a hashtable. Child element names map to XMLNodeList instances,
 * and attributes use keys prefixed with "@". GetObject walks a path whose parts are separated by
 * '>', where any name that reaches a list is followed by a numeric index unless it is the last
 * part. The three public getters cast that result to a list, a node or a string.
 */
using System.Collections;

public class XMLNode : Hashtable
{
    public XMLNode()
    {
    }

    public XMLNodeList GetNodeList(string path)
    {
        return GetObject(path) as XMLNodeList;
    }

    // 이 노드에서 1레벨 차이 나는 것들 중에서 하나 검색
    public XMLNode GetNode(string path)
    {
        object _oTemp = GetObject(path);

        XMLNode node = _oTemp as XMLNode;
        XMLNodeList list = _oTemp as XMLNodeList;
        if (node == null && list != null && list.Count > 0)
        {
            // A path ending at a list gives its last node, which stays in the tree.
            node = list[list.Count - 1] as XMLNode;
        }

        return node;
    }	

    public string GetValue(string path)
    {
        // The fallback applies "@" to the whole path, so it matches an attribute only when the
        // path is a single name. For example, "a>b" looks up the key "@a>b".
        string strValue = GetObject(path) as string;
        if (strValue == null)
        {
            strValue = this["@" + path] as string;
        }

        return strValue;
    }

    private object GetObject(string path)
    {
        string[] sp = path.Split('>');
        XMLNode node = this;
        XMLNodeList nodeList = null;
        bool nextIsNodeList = false;
        object current;

        for (int i = 0; i < sp.Length; i++)
        {            
            if (nextIsNodeList)
            {
                // int.Parse throws on a non-numeric part, and an index past the list's end throws
                // as well. For "item>1>name", "1" selects the second node of the "item" list.
                node = (XMLNode)nodeList[int.Parse(sp[i])];
                current = node;
                nextIsNodeList = false;
            }
            else
            {
                // A missing name gives null, which is returned at once.
                current = node[sp[i]];

                if (current is ArrayList)
                {
                    // The stored ArrayList must really be an XMLNodeList, or this cast throws.
                    nodeList = (XMLNodeList)(current as ArrayList);
                    nextIsNodeList = true;
                }
                else
                {
                    // Any value that is not a list ends the walk here and is returned, even if
                    // path parts remain.
                    return current;
                }
            }                            
        }

        if (nextIsNodeList)
        {
            return nodeList;
        }

        // Reached only when the last part was an index, so this is the node it selected.
        return node;
    }
}
