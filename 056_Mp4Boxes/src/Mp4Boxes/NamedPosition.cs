/*
 * Holds an id and a name that cannot change after construction. Two positions are equal only when
 * both id and name match; null or any other type compares unequal.
 */
namespace Mp4Boxes
{
		public class NamedPosition
		{
				private readonly int _no;
				private readonly string _name;
				public NamedPosition(int no, string name)
				{
						_no = no;
						_name = name;
				}
				public int Id { get { return _no; } }
				public string Name { get { return _name; } }
				public override bool Equals(object obj)
				{
						var p = obj as NamedPosition;
						if (p == null)
								return false;
						return (Id == p.Id) && (Name == p.Name);

				}
		}
}
