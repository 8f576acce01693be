/*
 * Holds a struct value only as its text form in bytes, XOR-masked with a per-instance random key
 * byte, and decodes it again on each read.
 */
using System;

namespace BrineTra
{
  public class BoxedType<T> where T : struct, IFormattable, IConvertible
  {
    private byte[] binary;
    private byte key = 229;
    /// <summary>
    /// The key must be chosen before Value is set, because the setter masks with the current key
    /// and the getter unmasks with that same key.
    /// </summary>
    public BoxedType(T init_value) { key = genkey(); Value = init_value; }
    private static System.Text.Encoding BinaryEnc = System.Text.ASCIIEncoding.ASCII;
    private static byte genkey()
    {
	  byte[] buffer = new byte[1];
	  using (System.Security.Cryptography.RNGCryptoServiceProvider r = new System.Security.Cryptography.RNGCryptoServiceProvider())
	  {
	    r.GetBytes(buffer);
	  }
	  return buffer[0];
    }
    private static string serialize(T v)
    {
      switch (v.GetTypeCode())
      {
      case TypeCode.Single:
      // Floating values use the round-trip "r" format so that parsing the text back gives the same
      // number, e.g. 0.1f stays 0.1f.
      case TypeCode.Double: return v.ToString("r", null);
      default: return v.ToString();
      }
    }
    private static byte[] crypt(byte[] input, byte key)
    {
      byte[] result = new byte[input.Length];
      for (int i= 0; i < input.Length; i++)
	result[i] = (byte)(input[i] ^ key);
      return result;
    }
    public T Value
    {
      get
      {
	var x = crypt(binary, key);
	var v = BinaryEnc.GetString(x); 
	return (T) Convert.ChangeType(v,typeof(T));
      }
      set
      {
	string v = serialize(value);
	var x = BinaryEnc.GetBytes(v);
	binary = crypt(x, key);
	
      }
    }
    public override string ToString()
    {
	// Shows the masked bytes as hyphen-separated hex pairs, not the value itself.
	return BitConverter.ToString(binary);
    }
    
  }
}
