/*
 * Carries the description of one field of a data object: name, type, size, access code, key and
 * identity flags, validation and default text, enumeration type, SQL mapping and null-persistence
 * settings. Most members are plain get/set pairs. Required, OfEnumerationType and ForeignKeyField
 * can only be set, and are read back through IsRequired, IsOfEnumerationType and
 * IsForeignKeyField. IsPersistable and IsReadWrite work out behaviour from the Access code string.
 */
namespace com.telriren.modelframework.modules.codegen
{
	using System;
	/// <summary>
	/// Summary description for FieldData.
	/// </summary>
	[Serializable()]
	public class FieldData
	{
		/// <summary>
		/// These codes are compared against Access in IsPersistable and IsReadWrite.
		/// </summary>
		private const String READ_ONLY = "R";
		private const String READ_WRITE = "RW";

		#region Property Members

		private bool persistsAsNull;
		private string persistAsNullValue;

		private String fieldName;
		private String dataType;
		private int size;
		private String access;
		private bool primaryKeyField;
		private bool isSqlServerIndentityField;
		private bool required;
		private string fieldValidationLogic;
		private string defaultValue;
		private bool ofEnumerationType;
		private string enumerationDataType;
		private string sqlTableData;
		private string sqlColumnData;
		private bool foreignKeyField;
		private string sqlColumnName;
		private string sqlTableName;
		private string comments;

		public virtual string FieldName
		{
			get
			{
				return fieldName;
			}
			set
			{
				fieldName = value;
			}
		}


		public virtual string DataType
		{
			get
			{
				return dataType;
			}
			set
			{
				dataType = value;
			}
		}


		public virtual int Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
			}
		}


		public virtual string Access
		{
			get
			{
				return access;
			}
			set
			{
				access = value;
			}
		}


		public virtual bool PrimaryKeyField
		{
			get
			{
				return primaryKeyField;
			}
			set
			{
				primaryKeyField = value;
			}
		}


		public virtual bool IsSqlServerIndentityField
		{
			get
			{
				return isSqlServerIndentityField;
			}
			set
			{
				isSqlServerIndentityField = value;
			}
		}


		/// <summary>
		/// Write-only; the value is read back through IsRequired.
		/// </summary>
		public virtual bool Required
		{
			set
			{
				required = value;
			}
		}

		public virtual string FieldValidationLogic
		{
			get
			{
				return fieldValidationLogic;
			}
			set
			{
				fieldValidationLogic = value;
			}
		}

		public virtual string DefaultValue
		{
			get
			{
				return defaultValue;
			}
			set
			{
				defaultValue = value;
			}
		}

		/// <summary>
		/// Write-only; the value is read back through IsOfEnumerationType.
		/// </summary>
		public virtual bool OfEnumerationType
		{
			set
			{
				ofEnumerationType = value;
			}
		}

		public virtual string EnumerationDataType
		{
			get
			{
				return enumerationDataType;
			}
			set
			{
				enumerationDataType = value;
			}
		}


		public virtual string SqlTableData
		{
			get
			{
				return sqlTableData;
			}
			set
			{
				sqlTableData = value;
			}
		}


		public virtual string SqlColumnData
		{
			get
			{
				return sqlColumnData;
			}
			set
			{
				sqlColumnData = value;
			}
		}


		/// <summary>
		/// Write-only; the value is read back through IsForeignKeyField.
		/// </summary>
		public virtual bool ForeignKeyField
		{
			set
			{
				foreignKeyField = value;
			}
		}


		public virtual string SqlColumnName
		{
			get
			{
				return sqlColumnName;
			}
			set
			{
				sqlColumnName = value;
			}
		}


		public virtual string SqlTableName
		{
			get
			{
				return sqlTableName;
			}
			set
			{
				sqlTableName = value;
			}
		}

		public virtual bool PersistsAsNull
		{
			get
			{
				return persistsAsNull;
			}
			set
			{
				persistsAsNull = value;
			}
		}

		public virtual string PersistAsNullValue
		{
			get
			{
				return persistAsNullValue;
			}
			set
			{
				persistAsNullValue = value;
			}
		}

		#endregion 

		#region Methods
		public override String ToString()
		{
			// Produces one tab-separated line of name, SQL table and column data, type, size and
			// access; null strings add nothing between the tabs.
			return FieldName + "\t" + SqlTableData + "\t" + SqlColumnData + "\t" + DataType+ "\t" + Size + "\t" + Access;
		}

		public virtual bool IsPrimaryKeyField()
		{
			return primaryKeyField;
		}

		public virtual bool IsRequired()
		{
			return required;
		}

		public virtual bool IsOfEnumerationType()
		{
			return ofEnumerationType;
		}

		public virtual bool IsForeignKeyField()
		{
			return foreignKeyField;
		}

		public bool IsPersistable
		{
			get
			{
				// Because && binds tighter than ||, this is true for "RP", false for exactly "R"
				// or any code ending in "NP", and true otherwise; for example "RW" gives true, "R"
				// gives false and "RWNP" gives false.
				return Access.Equals("RP") || !Access.Equals(READ_ONLY) && !Access.EndsWith("NP");
			}
		}

		public bool IsReadWrite
		{
			get
			{
				// A prefix test, so "RW" and "RWNP" both count as read-write while "R" and "RP" do
				// not.
				return Access.StartsWith(READ_WRITE);
			}
		}

		#endregion

		public string Comments
		{
			get
			{
				return comments;
			}
			set
			{
				comments = value;
			}
		}
	}
}
