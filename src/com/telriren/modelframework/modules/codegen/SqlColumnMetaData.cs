/*
 * Ties one FieldData to a named column of a SqlTableMetaData and collects related primary-key
 * columns of other column objects. Instances are built only through the constructor, which runs
 * InitBlock first so the lists exist before any Add call.
 */
namespace com.telriren.modelframework.modules.codegen
{
	using System;
	using System.Collections;
	/// <summary>
	/// Summary description for SqlColumnMetaData.
	/// </summary>
	/// 
	[Serializable()]
	public class SqlColumnMetaData
	{
		private void InitBlock()
		{
			fkColumns = new ArrayList();
			relatedPkColumns = new ArrayList();
		}

		#region Property Members

		private String columnName;
		private SqlTableMetaData table;

		private FieldData field;
		private ArrayList fkColumns;
		private ArrayList relatedPkColumns;


		public virtual string ColumnName
		{
			get
			{
				return columnName;
			}
			set
			{
				columnName = value;
			}
		}


		public virtual SqlTableMetaData Table
		{
			get
			{
				return table;
			}
			set
			{
				table = value;
			}
		}


		public virtual FieldData Field
		{
			get
			{
				return field;
			}
			set
			{
				field = value;
			}
		}
		public virtual int RelatedPkColumnCount
		{
			get
			{
				return relatedPkColumns.Count;
			}
		}

		/// <summary>
		/// The setter replaces the whole list that AddRelatedPkColumn appends to and
		/// RelatedPkColumnCount counts.
		/// </summary>
		public ArrayList RelatedPkColumns
		{
			get
			{
				return relatedPkColumns;
			}
			set
			{
				relatedPkColumns = value;
			}
		}


		#endregion 

		#region Constructors

		/// <summary>
		/// The field, owning table and column name are stored as given, without checks for null or
		/// for the column already being in the table's lists.
		/// </summary>
		public SqlColumnMetaData(FieldData inFieldData, SqlTableMetaData inSqlTableMetaData, String inColumnName)
		{
			InitBlock();
			Field = inFieldData;
			Table = inSqlTableMetaData;
			ColumnName = inColumnName;
		}

		#endregion
		#region Methods

		public virtual void AddRelatedPkColumn(SqlColumnMetaData inSqlColumnMetaData)
		{
			// Appends in call order without a duplicate check, so adding the same column twice
			// counts it twice.
			relatedPkColumns.Add(inSqlColumnMetaData);
		}
		#endregion 
	}
}
