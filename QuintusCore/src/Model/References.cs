/*
 * When Instance is first touched, loads every line of reference.csv, resolved against the working
 * directory, into a dictionary keyed by each line's decimal value. A repeated key makes
 * Dictionary.Add throw, as does any line Reference cannot parse.
 */
using System;
using System.Collections.Generic;
using System.IO;
namespace QuintusCore.Model
{
	public class References : Dictionary<Int32, Reference>
	{
		public static References Instance { get;} = new References();
		public References()
		{
			var lines = File.ReadAllLines("reference.csv");
			foreach(var line in lines) {
				Add(line);
			}
		}
		public void Add(Reference reference)
		{
			Add(reference.DecimalValue, reference);
		}
		public void Add(string line)
		{
			Add(new Reference(line));
		}
	}
}
