/// <summary>
/// 이중 밸류 타입 템플릿을 쉽게 할 수 있는 Struct
/// </summary>
public struct Tuple<T1,T2>
{
    /// <summary>
    /// Mutable value pair whose fields can be assigned directly after construction.
    /// </summary>
    public T1 Item1;
    public T2 Item2;

    public Tuple(T1 item1, T2 item2)
    {
        this.Item1 = item1;
        this.Item2 = item2;
    }
}
