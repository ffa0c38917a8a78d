/*
 * Describes one SQL table: its name, its flags for primary, persist, outer join, distinct and
 * identity column, and three column lists filled through the Add methods. The constructor is
 * internal; DataObjectData.GetTable creates one instance per table name. Persist, OuterJoin and
 * Distinct can only be set and are read back through IsPersist, IsOuterJoin and IsDistinct.
 */
namespace com.telriren.modelframework.modules.codegen
{
	using System;
	using System.Collections;
	/// <summary>
	/// Summary description for SqlTableMetaData.
	/// </summary>
	/// 
	[Serializable()]
	public class SqlTableMetaData
	{
		/// <summary>
		/// The three lists start empty, so PkColumnCount is zero until AddPkColumn is called.
		/// </summary>
		private void InitBlock()
		{
			pkColumns = new ArrayList();
			fkColumns = new ArrayList();
			nonPkColumns = new ArrayList();
		}

		#region Property Members

		bool persist = false;
		private String tableName;
		/// <summary>
		/// Order matters here: DataObjectData treats PkColumns[0] as the first key, and a count
		/// above one makes NeedsCustomKeyClass return true.
		/// </summary>
		private ArrayList pkColumns;
		private ArrayList fkColumns;
		private ArrayList nonPkColumns;
		/// <summary>
		/// DataObjectData.PrimaryTable picks the table with this flag set.
		/// </summary>
		private bool primary;
		private bool outerJoin;
		private bool distinct;
		bool hasIdentityColumn = false;

		public virtual string TableName
		{
			get
			{
				return tableName;
			}
			set
			{
				tableName = value;
			}
		}

		public virtual bool Persist
		{
			set
			{
				persist = value;
			}
		}

		public virtual bool Primary
		{
			get
			{
				return primary;
			}
			set
			{
				primary = value;
			}
		}


		public virtual int PkColumnCount
		{
			get
			{
				return pkColumns.Count;
			}
		}


		public virtual bool OuterJoin
		{
			set
			{
				outerJoin = value;
			}
		}

		public virtual bool Distinct
		{
			set
			{
				distinct = value;
			}
		}


		public virtual bool HasIdentityColumn
		{
			get
			{
				return hasIdentityColumn;
			}
			set
			{
				hasIdentityColumn = value;
			}
		}

		#endregion 

		#region Methods
		internal SqlTableMetaData(String inTableName)
		{
			InitBlock();			
			TableName = inTableName;
		}

		public virtual bool IsPersist()
		{
			return persist;
		}

		/// <summary>
		/// Each call appends without a duplicate check, so adding a column twice raises
		/// PkColumnCount by two.
		/// </summary>
		public virtual void AddPkColumn(SqlColumnMetaData inSqlColumnMetaData)
		{
			pkColumns.Add(inSqlColumnMetaData);
		}

		public virtual void AddFkColumn(SqlColumnMetaData inSqlColumnMetaData)
		{
			fkColumns.Add(inSqlColumnMetaData);
		}

		public virtual void AddNonPkColumn(SqlColumnMetaData inSqlColumnMetaData)
		{
			nonPkColumns.Add(inSqlColumnMetaData);
		}

		public virtual bool IsPrimary()
		{
			return primary;
		}

		public virtual bool IsOuterJoin()
		{
			return outerJoin;
		}

		public virtual bool IsDistinct()
		{
			return distinct;
		}

		#endregion

		/// <summary>
		/// Returns the same list that AddPkColumn appends to, so changes made through it are seen
		/// by PkColumnCount and by DataObjectData.
		/// </summary>
		public System.Collections.ArrayList PkColumns
		{
			get
			{
				return pkColumns;
			}
		}

		public System.Collections.ArrayList NonPkColumns
		{
			get
			{
				return nonPkColumns;
			}
		}

		public System.Collections.ArrayList FkColumns
		{
			get
			{
				return fkColumns;
			}
			
		}
	}
}
