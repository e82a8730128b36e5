/// <summary>
/// Wraps an int behind a private property and converts implicitly to and from int.
/// </summary>
public struct sint {
	private int realvalue;
	
	public sint(int value) {
		// In a struct constructor, realvalue must be assigned before the property setter may be
		// called.
		realvalue = 0;
		iValue = value;
	}
	private int iValue {
		get {
			return realvalue;
		} 
		set {
			realvalue = value;
		}
	}
	
	public static implicit operator sint( int value) {
		return new sint(value);
	}
	
	public static implicit operator int( sint sint ) {
		return sint.iValue;
	}
	
	/// <summary>
	/// sint with sint returns int, while int with sint returns a new sint. The math is plain int
	/// arithmetic, so overflow wraps in an unchecked context and division by zero throws.
	/// </summary>
	public static int operator +(sint one, sint two) {
		return one.iValue + two.iValue;
	}
	
	public static sint operator +(int one, sint two) {
		return new sint( one + two.iValue );
	}
	
	public static int operator -(sint one, sint two) {
		return one.iValue - two.iValue;
	}
	
	public static sint operator -(int one, sint two) {
		return new sint( one - two.iValue );
	}
	
	public static int operator *(sint one, sint two) {
		return one.iValue * two.iValue;
	}
	
	public static sint operator *(int one, sint two) {
		return new sint( one * two.iValue );
	}
	
	public static int operator /(sint one, sint two) {
		return one.iValue / two.iValue;
	}
	
	public static sint operator /(int one, sint two) {
		return new sint( one / two.iValue );
	}
}
