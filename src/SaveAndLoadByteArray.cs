/*
 * Stores a byte array in PlayerPrefs as XML with one item element per byte. The XML is split into
 * chunks of about 200000 characters, saved under key0, key1 and so on, with the chunk count under
 * key+"size". LoadBytes joins the chunks in order and parses each item back into a byte. Hex
 * string conversions are also provided.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using PicaVoxel;
using UnityEngine;
using UnityEngine.UI;

public class SaveAndLoadByteArray : MonoBehaviour {
	private byte[] myByteArray;

	public void SaveByte(byte[] byteArray, string key) {
		
		List<string> devideString = new List<string>();
		
		XDocument xdoc = new XDocument(
			new XElement("root",
				from x in byteArray
				select new XElement("item", x)
			)
		);

		// Collapsing every whitespace run to one space removes all newlines, so the newlines
		// inserted below are the only split points.
		string xml = AllStringToOneLine(xdoc.ToString());

		int maxStringLen = 200000;
		int devCount = xml.Length/maxStringLen;

		// Example: 450000 characters gives devCount 2, with breaks inserted at 200000 and 400000;
		// the first insert shifts the text by one, so the chunks hold 200000, 199999 and 50000
		// characters.
		for( int i = 1; i <= devCount; ++i)
		{
			int pos = maxStringLen * i;
			xml = xml.Insert(pos, "\n");
		}

		devideString = xml.Split(new[] { "\n" }, StringSplitOptions.None).ToList();
		
		for(int i = 0; i <= devideString.Count - 1; i++) {
			PlayerPrefs.SetString(key+i, devideString[i]);
		}
		// The stored count is the only way LoadBytes knows how many chunks to read.
		PlayerPrefs.SetInt(key+"size", devideString.Count);
		
		Debug.Log ("Saved something, byte array lenght: "+byteArray.Length+", key+size: "+key+"size = "+devideString.Count);
	}

	public byte[] LoadBytes(string key) {
		byte[] b;
		
		string loadString = string.Empty;
		// If the size key is missing, GetInt returns 0, loadString stays empty and XDocument.Parse
		// throws.
		int bundleLen = PlayerPrefs.GetInt(key+"size");
		
		for(int i = 0; i <= bundleLen - 1; i++) {
			loadString += PlayerPrefs.GetString(key+i);
		}
		
		XDocument xDoc = XDocument.Parse(loadString);
		// Each item's text is read as an int and then narrowed to a byte.
		int[] loadBytes = (from e in xDoc.Descendants("item") select (int)e).ToArray();
		b = loadBytes.Select(x => (byte)x).ToArray();
		
		Debug.Log ("Loaded");
		
		return b;
	}

	private string AllStringToOneLine(string word) {
		string subst = " ";
		Regex regex = new Regex(@"\s+");
		word = regex.Replace(word, subst);

		return word;
	}
	
	public string ByteArrayToHex(byte[] ba)
	{
		string hex = BitConverter.ToString(ba);
		return hex.Replace("-","");
	}
	
	/// <summary>
	/// Reads two hex digits per byte, for example "0AFF" becomes {0x0A, 0xFF}; an odd length makes
	/// the last Substring call throw.
	/// </summary>
	public byte[] StringToByteArray(string hex) {
		int hexLength = hex.Length;
		byte[] b = new byte[hexLength / 2];
		
		for (int i = 0; i < hexLength; i += 2) {
			b[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
		}
		
		return b;
	}
}
