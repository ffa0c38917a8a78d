/*
 * Models one data object: its list of FieldData and the SQL tables its fields map to. Tables are
 * added only through GetTable, which keeps a name index and an ordered list in step, so there is
 * one SqlTableMetaData per name. PrimaryTable searches that list for the table flagged primary.
 * FirstPrimaryKeyDataType and NeedsCustomKeyClass both work from that table's key columns.
 */
namespace com.telriren.modelframework.modules.codegen
{
	using System;
	using System.Collections;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for DataObjectData.
	/// </summary>
	[Serializable()]
	public class DataObjectData
	{
		public DataObjectData()
		{
			// The collections are created here so Fields, Tables and GetTable can be used on a new
			// instance before anything is added.
			InitBlock();
		}

		private void InitBlock()
		{
			fields = new ArrayList();
			sqlTableMetaDataList = new ArrayList();
			sqlTableIndex = new Hashtable();
		}
		private ArrayList fields;
		private String name; 
		private ArrayList sqlTableMetaDataList;
		/// <summary>
		/// sqlTableIndex maps table name to the same SqlTableMetaData instance stored in
		/// sqlTableMetaDataList, and GetTable adds to both together.
		/// </summary>
		private Hashtable sqlTableIndex;
		private FieldData timestampField;
		private FieldData identityField;
		private String timestampDataType;

		private String superClassName;

		#region Property Members
		public virtual ArrayList Fields
		{
			get
			{
				return fields;
			}
			set
			{
				fields = value;
			}
		}


		public virtual string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public virtual string FirstPrimaryKeyDataType
		{
			get 
			{
				String firstPrimaryKeyDataType = null;
				// Gives null when the primary table has no key columns; otherwise it gives the
				// DataType of the field behind the first key column in the order the columns were
				// added.
				if(PrimaryTable.PkColumnCount > 0)
				{
					SqlColumnMetaData pkSqlColumnMetaData = (SqlColumnMetaData)(PrimaryTable.PkColumns[0]);
					FieldData pkField = pkSqlColumnMetaData.Field;
					firstPrimaryKeyDataType = pkField.DataType;
				}
				return firstPrimaryKeyDataType;
			}
		}

		public virtual SqlTableMetaData PrimaryTable
		{
			get 
			{
				SqlTableMetaData primaryTable = null;

				// Every table is checked, so if several are flagged primary the last one in list
				// order wins; with none flagged the result is null.
				foreach(SqlTableMetaData sqlTableMetaData in Tables)
				{
					if(sqlTableMetaData.IsPrimary())
					{
						primaryTable = sqlTableMetaData;
					}
				}

				return primaryTable;
			}
		}

		public virtual ArrayList Tables
		{
			get
			{
				return sqlTableMetaDataList;
			}
		}
		public virtual int TableCount
		{
			get
			{
				return sqlTableMetaDataList.Count;
			}
		}

	
		public virtual FieldData TimestampField
		{
			get
			{
				return timestampField;
			}
			set
			{
				timestampField = value;
			}
		}
		public virtual string TimestampDataType
		{
			get
			{
				return timestampDataType;
			}
			set
			{
				timestampDataType = value;
			}
		}

		public virtual string SuperClassName
		{
			get
			{
				return superClassName;
			}
			set
			{
				superClassName = value;
			}
		}

		public virtual FieldData IdentityField
		{
			get
			{
				return identityField;
			}
			set
			{
				identityField = value;
			}
		}


		#endregion

		#region Methods

		public virtual void AddFieldData(FieldData inFieldData)
		{
			Fields.Add(inFieldData);
		}

		public virtual bool NeedsCustomKeyClass()
		{
			bool needsCustomKeyClass = false;
			// For example, two key columns give true; a single key of type "long" gives true; a
			// single key of "int" or "String" gives false, and so does a null type. The
			// comparisons are case-sensitive.
			if(PrimaryTable.PkColumnCount > 1)
			{
				needsCustomKeyClass = true;
			}
			else if(FirstPrimaryKeyDataType != null &&
				!FirstPrimaryKeyDataType.Equals("String") && 
				!FirstPrimaryKeyDataType.Equals("int"))
			{
				needsCustomKeyClass = true;
			}
			return needsCustomKeyClass;
		}

		public virtual SqlTableMetaData GetTable(String inTableName)
		{
			// The Hashtable indexer yields null for an unknown name. The first request for a name
			// therefore creates, indexes and appends the table, and later requests with the same
			// name return that same instance.
			SqlTableMetaData sqlTableMetaData = (SqlTableMetaData) sqlTableIndex[inTableName]; 

			if(sqlTableMetaData == null)
			{
				sqlTableMetaData = new SqlTableMetaData(inTableName);
				sqlTableIndex.Add(inTableName, sqlTableMetaData);
				sqlTableMetaDataList.Add(sqlTableMetaData);
			}

			return sqlTableMetaData; 
		}

		public virtual bool HasSuperClass()
		{
			// Only null means no superclass; an empty string still counts as one.
			return (SuperClassName != null);	
		}
		#endregion 

	}
}
