/*
 * Parses one '|'-separated line and keeps fields 0, 1, 2 and 7; a line with fewer than eight
 * fields, or with a non-numeric first field, throws.
 */
using System;
namespace QuintusCore.Model
{
	public class Reference
	{
		public int DecimalValue {get;}
		public string BinaryValue { get; }
		public string Notes { get; }
		public string Name { get; }
		public Reference(string line)
		{
			var elements = line.Split('|');
			DecimalValue = Int32.Parse(elements[0]);
			BinaryValue= elements[1];	
			Notes = elements[2];
			Name = elements[7];
		}
	}
}
