/*
 * Holds one string key with a changeable string value; two instances are equal by Equals when
 * their keys match, whatever their values.
 */
namespace CaltaFen.ROL.UI.Common.Mapping.MappingSource 
{
	public class KeyValue 
	{
		public string Key 
		{
			get;
			private set;
		}

		public string Value 
		{
			get;
			set;
		}
		public KeyValue(string key, string value) 
		{
			this.Key = key;
			this.Value = value;
		}
		public override bool Equals(object obj)
		{
			if (obj is KeyValue) 
			{
				var p = obj as KeyValue;
				return p.Key == this.Key;
			}
			return false;
		}
	}

}
