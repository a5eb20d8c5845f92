/*
 * Wraps a single byte, which defaults to zero, and pairs a byte array reference with an integer
 * location; both are set at construction.
 */
namespace zaldaria {
public class CharWrap {
	private byte thechar;

	public CharWrap(byte c) {
		thechar = c;
	}

	public CharWrap() {
		thechar = 0;
	}

	public byte GetChar() {
		return thechar;
	}
};

public class CharWrapArray {
	private byte[] ch;
	private int loc;
	
	public CharWrapArray(byte[] character, int location) {
		ch = character;
		loc = location;
	}

	public byte[] getChars() { return ch; }
	public int getLocation() { return loc; }
};
}
