/*
 * Abstract base for table queries; its nested Ordering pairs a column name with a sort direction.
 */
namespace SQLite4Unity3d
{
	public abstract class BaseTableQuery
	{
		protected BaseTableQuery()
		{
		}

		protected class Ordering
		{
			public string ColumnName { get; set; }
			public bool Ascending { get; set; }

            public Ordering()
            {
            }
            
        }
    }
}
