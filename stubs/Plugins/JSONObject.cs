// Stand-in for JSONObject (the Unity wiki JSON library): a small JSON object model with the fields src reads.
// new JSONObject(text) parses one JSON value and ignores whatever follows it (the game server's decrypted replies
// end in padding). An OBJECT has keys and list side by side; an ARRAY has list; a STRING has str (str is null
// for every other type); a NUMBER has n and keeps its text, so 11007 prints back as 11007; a BOOL has b.
// Text that is not JSON gives a NULL object and a warning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type;
	public ArrayList list;
	public ArrayList keys;
	public string str;
	public double n;
	public bool b;

	// The number as it was written in the text.
	private string numberText;

	/// <summary>
	/// Unlike the library, which formats numbers and bools with C#'s own conversion and leaves out
	/// nested objects and arrays with a warning, this stub gives every non-string value as its JSON
	/// text, so a bool reads "true" and a nested object comes back as compact JSON.
	/// </summary>
	public JSONObject(string str)
	{
		JSONObject parsed;
		try {
			int pos = 0;
			parsed = Parse(str ?? string.Empty, ref pos);
		} catch (FormatException e) {
			Debug.LogWarning("[JSONObject] not JSON: " + e.Message);
			parsed = new JSONObject();
		}
		type = parsed.type;
		list = parsed.list;
		keys = parsed.keys;
		this.str = parsed.str;
		n = parsed.n;
		b = parsed.b;
		numberText = parsed.numberText;
	}

	private JSONObject()
	{
	}

	// The object's fields as text: strings as they are, other values as their JSON text.
	public Dictionary<string, string> ToDictionary()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		if (type == Type.OBJECT) {
			for (int i = 0; i < list.Count; i++) {
				JSONObject value = (JSONObject)list[i];
				dict[(string)keys[i]] = value.type == Type.STRING ? value.str : value.ToString();
			}
		}
		return dict;
	}

	// Compact JSON text.
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		Write(sb);
		return sb.ToString();
	}

	private void Write(StringBuilder sb)
	{
		switch (type) {
		case Type.STRING:
			WriteString(sb, str);
			break;
		case Type.NUMBER:
			sb.Append(numberText);
			break;
		case Type.BOOL:
			sb.Append(b ? "true" : "false");
			break;
		case Type.OBJECT:
			sb.Append('{');
			for (int i = 0; i < list.Count; i++) {
				if (i > 0) sb.Append(',');
				WriteString(sb, (string)keys[i]);
				sb.Append(':');
				((JSONObject)list[i]).Write(sb);
			}
			sb.Append('}');
			break;
		case Type.ARRAY:
			sb.Append('[');
			for (int i = 0; i < list.Count; i++) {
				if (i > 0) sb.Append(',');
				((JSONObject)list[i]).Write(sb);
			}
			sb.Append(']');
			break;
		default:
			sb.Append("null");
			break;
		}
	}

	internal static void WriteString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s) {
			switch (c) {
			case '"': sb.Append("\\\""); break;
			case '\\': sb.Append("\\\\"); break;
			case '\n': sb.Append("\\n"); break;
			case '\r': sb.Append("\\r"); break;
			case '\t': sb.Append("\\t"); break;
			case '\b': sb.Append("\\b"); break;
			case '\f': sb.Append("\\f"); break;
			default:
				if (c < ' ') {
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				} else {
					sb.Append(c);
				}
				break;
			}
		}
		sb.Append('"');
	}

	// Reads one JSON value at pos (leading white space skipped); throws FormatException on bad text.
	internal static JSONObject Parse(string text, ref int pos)
	{
		SkipSpace(text, ref pos);
		if (pos >= text.Length) {
			throw new FormatException("no value at " + pos);
		}
		JSONObject obj = new JSONObject();
		char c = text[pos];
		if (c == '{') {
			obj.type = Type.OBJECT;
			obj.list = new ArrayList();
			obj.keys = new ArrayList();
			pos++;
			SkipSpace(text, ref pos);
			if (pos < text.Length && text[pos] == '}') {
				pos++;
				return obj;
			}
			while (true) {
				SkipSpace(text, ref pos);
				if (pos >= text.Length || text[pos] != '"') {
					throw new FormatException("expected a key at " + pos);
				}
				obj.keys.Add(ReadString(text, ref pos));
				SkipSpace(text, ref pos);
				Expect(text, ref pos, ':');
				obj.list.Add(Parse(text, ref pos));
				SkipSpace(text, ref pos);
				if (pos < text.Length && text[pos] == ',') {
					pos++;
					continue;
				}
				Expect(text, ref pos, '}');
				return obj;
			}
		}
		if (c == '[') {
			obj.type = Type.ARRAY;
			obj.list = new ArrayList();
			pos++;
			SkipSpace(text, ref pos);
			if (pos < text.Length && text[pos] == ']') {
				pos++;
				return obj;
			}
			while (true) {
				obj.list.Add(Parse(text, ref pos));
				SkipSpace(text, ref pos);
				if (pos < text.Length && text[pos] == ',') {
					pos++;
					continue;
				}
				Expect(text, ref pos, ']');
				return obj;
			}
		}
		if (c == '"') {
			obj.type = Type.STRING;
			obj.str = ReadString(text, ref pos);
			return obj;
		}
		if (c == '-' || (c >= '0' && c <= '9')) {
			int start = pos;
			if (text[pos] == '-') pos++;
			SkipDigits(text, ref pos);
			if (pos < text.Length && text[pos] == '.') {
				pos++;
				SkipDigits(text, ref pos);
			}
			if (pos < text.Length && (text[pos] == 'e' || text[pos] == 'E')) {
				pos++;
				if (pos < text.Length && (text[pos] == '+' || text[pos] == '-')) pos++;
				SkipDigits(text, ref pos);
			}
			obj.type = Type.NUMBER;
			obj.numberText = text.Substring(start, pos - start);
			double value;
			if (!double.TryParse(obj.numberText, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
				throw new FormatException("bad number '" + obj.numberText + "' at " + start);
			}
			obj.n = value;
			return obj;
		}
		if (string.CompareOrdinal(text, pos, "true", 0, 4) == 0) {
			pos += 4;
			obj.type = Type.BOOL;
			obj.b = true;
			return obj;
		}
		if (string.CompareOrdinal(text, pos, "false", 0, 5) == 0) {
			pos += 5;
			obj.type = Type.BOOL;
			return obj;
		}
		if (string.CompareOrdinal(text, pos, "null", 0, 4) == 0) {
			pos += 4;
			return obj;
		}
		throw new FormatException("unexpected '" + c + "' at " + pos);
	}

	private static string ReadString(string text, ref int pos)
	{
		StringBuilder sb = new StringBuilder();
		pos++;
		while (pos < text.Length) {
			char c = text[pos++];
			if (c == '"') {
				return sb.ToString();
			}
			if (c != '\\') {
				sb.Append(c);
				continue;
			}
			if (pos >= text.Length) break;
			char e = text[pos++];
			switch (e) {
			case 'n': sb.Append('\n'); break;
			case 'r': sb.Append('\r'); break;
			case 't': sb.Append('\t'); break;
			case 'b': sb.Append('\b'); break;
			case 'f': sb.Append('\f'); break;
			case 'u':
				if (pos + 4 > text.Length) {
					throw new FormatException("bad \\u escape at " + pos);
				}
				sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
				pos += 4;
				break;
			default: sb.Append(e); break;
			}
		}
		throw new FormatException("unterminated string");
	}

	private static void SkipSpace(string text, ref int pos)
	{
		while (pos < text.Length && (char.IsWhiteSpace(text[pos]) || text[pos] == '\uFEFF')) pos++;
	}

	private static void SkipDigits(string text, ref int pos)
	{
		while (pos < text.Length && text[pos] >= '0' && text[pos] <= '9') pos++;
	}

	private static void Expect(string text, ref int pos, char c)
	{
		if (pos >= text.Length || text[pos] != c) {
			throw new FormatException("expected '" + c + "' at " + pos);
		}
		pos++;
	}
}
