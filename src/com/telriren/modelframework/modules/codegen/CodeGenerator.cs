using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using System.Globalization;
using com.telriren.modelframework.utils;

namespace com.telriren.modelframework.modules.codegen
{
	/// <summary>
	/// Description of CodeGenerator.
	/// </summary>
	public class CodeGenerator
	{
		// used in get id generated count and manifests
		private int generatedFileCount = 0;
		// how many emitted lines for custom properties file
		private int generatedPropertiesFileLineCount = 0;

		// place holder for later use
		private const int COMMAND_LINE = 0;

		// place holder for later use
		private const int IDE = 1;

		private static string FILE_DELIMITER;

		// used for the __APP_VERSION__ macro
		private const string MLF_VERSION = "3.2";

		// the directory path to the template files
		private string templateAbsolutePath;

		// skip the date/time check (slower) and always generate from templates)
		private const bool ALWAYS_GEN_FROM_TEMPLATE = false;

		// mandatory history line for file regeneration
		private const string HISTORY_LINE_MARKER = "$history";

		// append to sql where clause when using oracle
		private const string ORACLE_ROW_LOCK_CLAUSE = " FOR UPDATE";

		// append to sql where clause when using sql server
		private const string SQLSERVER_ROW_LOCK_CLAUSE = " (ROWLOCK, HOLDLOCK) ";

		// the directory path to the file the emitted code will be written to
		// for the regen files and be augmented to for the custom files
		private string codeAbsolutePath;


		// the directory path to the xml configuration files
		private string xmlConfigFilesAbsolutePath;

		// the data construct used to hold the data needed for the generation
		private ArrayList dataObjectData = new ArrayList();

		// name of the target package
		private string targetPackage;

		// the file in which the data of each data object resides
		private string fieldDataAbsolutePath;

		// the DataObject object for which the currently data is parsed for
		private string dataObjectName;

		// table of the files that have been loaded and their content lines
		// key: the file name
		// value: ArrayList of the file lines
		private Hashtable files = new Hashtable();




		private void  InitBlock()
		{
			// Paths are joined by string concatenation with a backslash, so the generator runs on
			// Windows file systems only.
			FILE_DELIMITER = "\\";
		}
		// constants used as value for a direction to controll replacement direction
		// The value of FROM is the content c# field holds in the sql where it is persisted
		// The value of TO is the content the sql field holds when assigned to a c# field
		private const System.String TO = "to";
		private const System.String FROM = "from";

		private const string START_OF_GENERATED_CODE = "Begin Generated ";
		private const string START_OF_FIELD_DECLARATIONS = "Field Declarations";
		private const string START_OF_FIELD_ACCESSORS = "Field Accessor Methods";
		private const string START_OF_EQUALS_METHOD = "Equals Method";
		private const string START_OF_VALIDATION_METHOD = "Validation Method";
		private const string START_OF_PERSISTENCE_OVERRIDES = "Persistence Override Methods";
		private const string START_OF_FIND_METHODS = "Find Methods";
		private const string START_OF_SQL_COLUMN_NAMES = "SQL Column Names";
		private const string START_OF_SQL_PERSTENCE_STATEMENTS = "SQL Persistence Statements";
		private const string START_OF_SQL_QUERY_STATEMENTS = "SQL Query Statements";
		private const string START_OF_PK_METHODS = "PK Methods";
		private const string END_OF_GENERATED_CODE = "End Generated ";


		private string TemplateAbsolutePath
		{
			get { return templateAbsolutePath; }
			
			set { templateAbsolutePath = value; }
		}
		private string DataObjectName
		{
			get { return dataObjectName; }
			
			set { dataObjectName = value; }
		}
		private string FieldDataAbsolutePath
		{
			get	{ return fieldDataAbsolutePath; }
			
			set	{ fieldDataAbsolutePath = value; }
		}
		private string CodeAbsolutePath
		{
			get { return codeAbsolutePath; }
			
			set { codeAbsolutePath = value; }
		}
		private string XmlConfigFilesAbsolutePath
		{
			get { return xmlConfigFilesAbsolutePath; }
			
			set { xmlConfigFilesAbsolutePath = value; }
		}
		private string CodeGenAbsolutePath
		{
			// Regen files go in "coderegen" below the code directory; codeAbsolutePath is expected
			// to end with a separator.
			get	{ return codeAbsolutePath + "coderegen" + FILE_DELIMITER; }

		}

		private System.Collections.ArrayList DataObjectData
		{
			get { return dataObjectData; }
			
			set { dataObjectData = value; }
		}
		private string TargetPackage
		{
			get { return targetPackage; }
			
			set { targetPackage = value; }
		}
		private System.Collections.Hashtable Files
		{
			get { return files; }
			
			set { files = value; }
		}

		// return the stats about the generation
		private string Statistics
		{
			get
			{
				string theStats = null;
				int dataObjectCount = DataObjectData.Count;
				// Three classes per data object; generatedFileCount here shadows the field, which
				// the report below uses instead.
				int generatedClassCount = dataObjectCount * 3;
				int generatedFileCount  = dataObjectCount;
				int generatedFileLineCount = 0;
				int executableGeneratedLineCount = 0;
				char[] newlineChar = new char[]{'\n'};
				string[] generatedFileLines = null;
				ArrayList lines = null;
				
				// calculate the file line counts and excutable code counts
				foreach(string generatedFileName in Files.Keys)
				{
					lines = (ArrayList)Files[generatedFileName];
					
					foreach(string generatedFileLine in lines)
					{
						// split some lines apart that have a \n in them in the middle
						generatedFileLines = generatedFileLine.Split(newlineChar);
						// The test inside checks the whole stored entry, not each split piece, so
						// all pieces of one entry count alike as code or non-code.
						for(int i = 0; i<generatedFileLines.Length; i++)
						{
							generatedFileLineCount++;
							// Lines of ".properties" files and comment, brace and blank lines are
							// counted in total lines but not as executable code.
							if(generatedFileName.IndexOf(".properties") == -1 && 
								!generatedFileLine.Trim().StartsWith("//") &&
								!generatedFileLine.Trim().StartsWith("/*") &&
								!generatedFileLine.Trim().StartsWith("*/") &&
								!generatedFileLine.Trim().StartsWith("}") &&
								!generatedFileLine.Trim().StartsWith("{") &&
								generatedFileLine.Trim().Length != 0)
									executableGeneratedLineCount++;
						}
					}
				}

				theStats ="\nStatistics:" +
					"\n===========" +
					"\nDataObject Count: " + dataObjectCount +
					"\nGenerated File Count: " + this.generatedFileCount  +
					"\nTotal Generated Line Count in all Files: " + generatedFileLineCount +
					"\nLines of Generated  Executable code: " + executableGeneratedLineCount +
					"\nGenerated Properties Count: " + GeneratedPropertiesFileLineCount;
					
				return theStats;
			}
			
		}
		private int GeneratedPropertiesFileLineCount
		{
			get    { return generatedPropertiesFileLineCount; }
			
			set    { generatedPropertiesFileLineCount = value; }
		}
		
		public virtual PropertyResourceBundle Properties
		{
			get { return properties; }
			
			set { properties = value; }
		}
		
	    private PropertyResourceBundle properties;// The property resource bundle
		
	    public CodeGenForm GenForm
		{
			get { return genForm; }
			
			set { genForm = value; }
		}


	    public CodeGenForm genForm;


		// the configuration file, read when generation starts
		private string configurationFilePath;

		public  CodeGenerator(System.String inConfigurationFilePath)
		{
			InitBlock();
			configurationFilePath = inConfigurationFilePath;
		}

		// the external entry point for the emitting the contectual programmatic artifacts from the metadata
		public void  GenerateCode(CodeGenForm inForm)
		{
			try
			{
				GenForm = inForm;
				
				// read the configuration now that the form can show its errors
				Initialize(configurationFilePath);

				// parse the metadata files
				ParseFieldDataFile();

				// for each data object generate the file set
				CreateDataObjectFileSet();
				
				// out the stats
				GenForm.ToOutput(Statistics);
			}
			catch (System.Exception e)
			{
				// output the error
				GenForm.ToOutput("Exception Thrown: " + e.GetType().FullName +
					"\n" + e.Message);
			}
		}

		// prefix a relative path with the directory of the configuration file
		private string MakePathAbsolute(string inConfigFilePathe, string inPath)
		{
			string thePath = inPath;
			FileInfo theConfigFile = new FileInfo(inConfigFilePathe);
			string theConfigFilesDirectoryName = theConfigFile.DirectoryName;
			// A path starting with a drive letter and backslash, e.g. "C:\gen", is absolute;
			// anything else is put directly after the configuration directory, which has no
			// trailing separator, so relative values must start with a backslash.
			Regex thePattern = new Regex("^[a-zA-z]{1,1}:\\\\");
	
			if(!thePattern.IsMatch(thePath))
				thePath = theConfigFilesDirectoryName + thePath;
				
			return thePath;
		}

		// initialize the file paths in the config file.
		private void  Initialize(System.String inConfigurationFilePath)
		{
			PropertyResourceBundle properties = null;

			try{
				properties = PropertyResourceBundle.GetBundle(inConfigurationFilePath);
				Properties = properties;
				
				templateAbsolutePath = properties.GetString("//TEMPLATE_DIR_PATH");
				templateAbsolutePath = MakePathAbsolute(inConfigurationFilePath, templateAbsolutePath);
				
				fieldDataAbsolutePath = properties.GetString("//FIELD_DATA_FILE_PATH_AND_NAME");
				fieldDataAbsolutePath = MakePathAbsolute(inConfigurationFilePath, fieldDataAbsolutePath);
				
				codeAbsolutePath = properties.GetString("//GEN_CODE_DIR_PATH");
				codeAbsolutePath = MakePathAbsolute(inConfigurationFilePath, codeAbsolutePath);
				
				xmlConfigFilesAbsolutePath = properties.GetString("//GEN_CONFIG_DIR_PATH");
				xmlConfigFilesAbsolutePath = MakePathAbsolute(inConfigurationFilePath, xmlConfigFilesAbsolutePath);
				
				targetPackage = properties.GetString("//GEN_CODE_PACKAGE");
			}
			catch (System.Resources.MissingManifestResourceException e)
			{
				// GenerateCode has set GenForm, and reports the rethrown exception too.
				GenForm.ToOutput("\n\nFATAL ERROR.\n\nConfiguration File: " +
					"\"" + inConfigurationFilePath.Replace('.', '\\') + ".properties\" cannot be found.");
				// "throw e" resets the stack trace to this line.
				throw e;
			}
		}
		
		// read the file that describes each field on
		// each dataobject
		private void  ParseFieldDataFile()
		{
			// the file that holds the metadata for the dataobject fields
			FileInfo fieldDataFileInfo = new FileInfo(FieldDataAbsolutePath);
			StringReader inFile = new StringReader(File.ReadAllText(fieldDataFileInfo.FullName));

			// the line of meta data from the file
			string line = null;
			
			// the tab character
			char[] tabChar = new char[]{'\t', '\n'};

			// the pipe character
			char[] pipeChar = new char[]{'|'};

			// the line number in the file
			int lineNum = 0;

			// mapping storage for what object names have been seen
			Hashtable dataObjectNamesSeen = new Hashtable();
			DataObjectData theDataObjectData = null;

			// a single row of field data from the file
			FieldData theFieldData = null;
			
			bool generate = false;
			
			// how many column tokens have we read so far
			int columnCount = 0;
			string dataType = null;

			GenForm.ToOutput("\nParsing Field Data File: " + FieldDataAbsolutePath +
				"\n=============================");
			
			// The sheet is read whole first, so the file is closed even when parsing throws.
			while( (line = inFile.ReadLine()) != null)
			{

				// bump line
				lineNum++;

				// bump column number
				columnCount = 0;

				// skip first line of file
				if(lineNum >= 2)
				{
					// Splits on tab and newline; a line with fewer than thirteen columns throws
					// IndexOutOfRange, and GenerateCode only reports it.
					String[] tokens = line.Split(tabChar);
					
					// grab the first column - the generate marker
					generate = tokens[columnCount++].ToUpper().Equals("TRUE");
					
					if(generate)
					{
						GenForm.ToOutput("    " + line);
						
						// grab the second column - data object name and super class
						string col2 = tokens[columnCount++];
						string superClass = null;
						// The second column may be "Name|SuperClass"; rows with the same name add
						// fields to one data object.
						string[] col2tokens = col2.Split(pipeChar);
						col2 = col2tokens[0];
						if(col2tokens.Length > 1)
							superClass = col2tokens[1];

						// The Hashtable indexer returns null for an unknown key, which starts a
						// new data object in sheet order.
						if(dataObjectNamesSeen[col2] == null)
						{
							// create new dataobject
							theDataObjectData = new DataObjectData();
							
							// add dataobject to the list for later generation
							DataObjectData.Add(theDataObjectData);
							
							// remember who we have seen, map the data object to the name
							dataObjectNamesSeen[col2] = theDataObjectData;
						}
						else
						{
							// use existing dataobject
							theDataObjectData = (DataObjectData)dataObjectNamesSeen[col2];
						}
						
						theDataObjectData.Name = col2;
						
						// there should only be one per DataObject
						if(theDataObjectData.SuperClassName == null)
							theDataObjectData.SuperClassName = superClass;

						// create a new FieldData to hold the fields data specified on this line
						theFieldData = new FieldData();

						// COLUMN 3 - name
						theFieldData.FieldName = tokens[columnCount++];

						// COLUMN 4 - sql table name
						theFieldData.SqlTableData = tokens[columnCount++];
						
						// COLUMN 5 - sql column name
						theFieldData.SqlColumnData = tokens[columnCount++];
						
						// COLUMN 6 - data type
						dataType = tokens[columnCount++];
						// Sheet type names are mapped to C# names here; every later type check
						// compares against these mapped names.
						if(dataType.Equals("String"))
							dataType = "string";
						if(dataType.Equals("Date"))
							dataType = "DateTime";
						if(dataType.Equals("MLFDateTime"))
							dataType = "DateTime";
						if(dataType.Equals("boolean"))
							dataType = "bool";
						theFieldData.DataType = dataType;

						// COLUMN 7 - is this attribute of some ennumeration type, primitive string in db, but need enum class conversion
						theFieldData.OfEnumerationType = tokens[columnCount++].ToUpper().Equals("TRUE");

						// COLUMN 8 - size
						try
						{
							theFieldData.Size = Int32.Parse(tokens[columnCount++]);// Column size an integer
						}
						catch (System.FormatException e)
						{
							// On a bad size the row is still kept with Size left at its default
							// and parsing goes on; only a message is shown.
							GenForm.ToOutput(
								"\nParsing Error: " +	e.Message +
								"\nOn Line: " + (lineNum) +
								"\nContent: " + line +
								"\nThe size must be zero or larger and cannot be left empty." +
								"\nUse zero for a size when size is not applicable for the data type.");
						}

						// COLUMN 9 - persist as null value
						theFieldData.PersistAsNullValue = tokens[columnCount++];
						// Any non-empty value in this column means the field is written as null to
						// the database when it holds that value.
						theFieldData.PersistsAsNull = theFieldData.PersistAsNullValue.Length > 0;

						// COLUMN 10 - access
						theFieldData.Access = tokens[columnCount++];

						// COLUMN 11 - primary key
						string pk = tokens[columnCount++];
						// "IDENTITY" also makes the field a primary key and adds "NP" to its
						// access code so it is not written by insert; the suffix is added only
						// once.
						if(pk.ToUpper().Equals("IDENTITY"))
						{
							theFieldData.IsSqlServerIndentityField = true;
							theDataObjectData.IdentityField = theFieldData;
							pk = "TRUE";
							if(!theFieldData.Access.EndsWith("NP"))
								theFieldData.Access += "NP";
						}
						theFieldData.PrimaryKeyField = pk.ToUpper().Equals("TRUE");

						// COLUMN 12 foreign key
						theFieldData.ForeignKeyField = tokens[columnCount++].ToUpper().Equals("TRUE");

						// COLUMN 13 - required
						theFieldData.Required = tokens[columnCount++].ToUpper().Equals("TRUE");

						// Columns 14 to 16 may be missing from short lines; whatever was read
						// before the missing column is kept.
						try
						{
							// COLUMN 14 - default value
							theFieldData.DefaultValue = tokens[columnCount++];

							// COLUMN 15 - validation
							theFieldData.FieldValidationLogic = tokens[columnCount++];

							// COLUMN 16 - comments
							theFieldData.Comments = tokens[columnCount++];
						}
						catch (System.Exception)
						{
							// the trailing columns may be missing
						}
						
						// the timestamp field, needs different handling
						if(theFieldData.DataType.EndsWith("UpdateTimestamp"))
						{
							theDataObjectData.TimestampDataType = theFieldData.DataType;
							theFieldData.DataType = "UpdateTimestamp";
							String timestampFieldName = "updateTimestamp";
							// The field is always renamed to "updateTimestamp" because the
							// generated read code and the override accessor use that name.
							if(!timestampFieldName.Equals(theFieldData.FieldName))
							{
								GenForm.ToOutput(
									"\nError: " +
									"\nOn Line: " + (lineNum) +
									"\nContent: " + line +
									"\nThe field name for the timestamp field of a data object" +
									"\nmust be the \"updateTimestamp\"." +
									"\nThe field name has been corrected during code generation." +
									"\nPlease correct this in the field data file.");
								theFieldData.FieldName = timestampFieldName;
							}
							theFieldData.Access = "R";
							
							// don't trim it down
							theFieldData.SqlTableName = theFieldData.SqlTableData;
							theFieldData.SqlColumnName = theFieldData.SqlColumnData;
							
							theDataObjectData.TimestampField = theFieldData;
						}
						else
						{
							// add the fielddata to dataobject
							theDataObjectData.AddFieldData(theFieldData);
						}
					}// end if generation
				}// end end of file determination
			}// end while read data file lines

			// trim all the tables and columns per field
			SetSqlData();
			
			// check for any errors in the key table setting
			CheckKeys();
		}

		// check for errors with the key tables
		private void CheckKeys()
		{
			SqlTableMetaData firstSqlTableMetaData = null;
			
			foreach(DataObjectData theDataObjectData in this.DataObjectData)
			{
				// does this dataobject have at least one primary key
				firstSqlTableMetaData = theDataObjectData.PrimaryTable;
				// With no primary table, later checks on the other tables would have nothing to
				// join to.
				if(firstSqlTableMetaData == null ||
					firstSqlTableMetaData.PkColumnCount == 0)
				{
					ThrowError(theDataObjectData, null,
						"Error: Must have at least one field defined as a primary key field.");
				}

				string firstFkTableName = null;
				bool joined = false;
				foreach(SqlTableMetaData theSqlTableMetaData in theDataObjectData.Tables)
				{

					firstFkTableName = theSqlTableMetaData.TableName;
					joined = false;

					// the primary isn't visited
					if(!theSqlTableMetaData.IsPrimary())
					{
						joined = CheckJoin(firstSqlTableMetaData, firstFkTableName);
						
						if(!joined)
						{
							ThrowError(theDataObjectData, null,
								"The non-primary table " + firstFkTableName + " must be joined by at least one field" +
								"\n to the primary table " + firstSqlTableMetaData.TableName);
						}
					}// end if
				}
			}
		}

		/// <summary>
		/// Follows foreign key columns to their related key tables depth-first and returns true at
		/// the first table whose name matches, ignoring case. A cycle of foreign keys between
		/// tables would recurse without end.
		/// </summary>
		private bool CheckJoin(SqlTableMetaData inTable, string inFKTableName)
		{
			bool found = false;

			foreach(SqlColumnMetaData theSqlColumnMetaData in inTable.FkColumns)
			{
				foreach(SqlColumnMetaData pkSqlColumnMetaData in theSqlColumnMetaData.RelatedPkColumns)
				{
					// Names are compared upper-cased, so case differences in the sheet do not
					// break the join check.
					if(pkSqlColumnMetaData.Table.TableName.ToUpper().Equals(inFKTableName.ToUpper()))
					{
						found = true;
						break;
					}
					else
					{
						found = CheckJoin(pkSqlColumnMetaData.Table, inFKTableName);
					
						if(found)
							break;
					}
				}

				if(found)
					break;
			}

			return found;
		}
		
		// construct the block of files per dataobject
		private void  CreateDataObjectFileSet()
		{
			GenForm.ToOutput("\nGenerating Files: " +
				"\n=============================");
			
			CreatePackageDirectories();
			
			// generate the file for each dataobject
			foreach(DataObjectData theDataObjectData in this.DataObjectData)
			{
				// Name
				CreateRegenFile(
					"__DataObject__ReGen.cs_",
					CodeGenAbsolutePath,
					theDataObjectData.Name + "ReGen.cs",
					theDataObjectData.Name + "ReGen",
					theDataObjectData);
				CreateRegenFile(
					"__DataObject__FactoryReGen.cs_",
					CodeGenAbsolutePath + "factory" + FILE_DELIMITER,
					theDataObjectData.Name + "FactoryReGen.cs",
					theDataObjectData.Name + "FactoryReGen",
					theDataObjectData);
				CreateRegenFile(
					"__DataObject__DbDataSourceReGen.cs_",
					CodeGenAbsolutePath + "factory" + FILE_DELIMITER,
					theDataObjectData.Name + "DbDataSourceReGen.cs",
					theDataObjectData.Name + "DbDataSourceReGen",
					theDataObjectData);
					
				// if we need a custom key class then generate a PK
				if(theDataObjectData.NeedsCustomKeyClass())
					CreateRegenFile(
						"__DataObject__DbPrimaryKeyReGen.cs_",
						CodeGenAbsolutePath + "factory" + FILE_DELIMITER,
						theDataObjectData.Name + "DbPrimaryKeyReGen.cs",
						theDataObjectData.Name + "DbPrimaryKeyReGen",
						theDataObjectData);

				CreateRegenFile(
					"__DataObject__DbDataSourceReGen.config_",
					xmlConfigFilesAbsolutePath + "coderegen" + FILE_DELIMITER,
					theDataObjectData.Name + "DbDataSourceReGen.config",
					theDataObjectData.Name,
					theDataObjectData);
				
				// Name + "Gen"
				CreateCustomFile(
					"__DataObject__.cs_",
					CodeAbsolutePath,
					theDataObjectData.Name + ".cs",
					theDataObjectData.Name,
					theDataObjectData);
				
				CreateCustomFile(
					"__DataObject__Factory.cs_",
					CodeAbsolutePath + "factory" + FILE_DELIMITER,
					theDataObjectData.Name + "Factory.cs",
					theDataObjectData.Name + "Factory",
					theDataObjectData);
				
				CreateCustomFile(
					"__DataObject__DbDataSource.cs_",
					CodeAbsolutePath + "factory" + FILE_DELIMITER,
					theDataObjectData.Name + "DbDataSource.cs",
					theDataObjectData.Name + "DbDataSource",
					theDataObjectData);

				// if we need a custom key class then generate a PK
				if(theDataObjectData.NeedsCustomKeyClass())
					CreateCustomFile(
						"__DataObject__PrimaryKey.cs_",
						CodeAbsolutePath + "factory" + FILE_DELIMITER,
						theDataObjectData.Name + "PrimaryKey.cs",
						theDataObjectData.Name + "PrimaryKey",
						theDataObjectData);

				CreateCustomFile(
					"__DataObject__DbDataSource.config_",
					xmlConfigFilesAbsolutePath,
					theDataObjectData.Name + "DbDataSource.config",
					theDataObjectData.Name + "DbDataSource",
					theDataObjectData);

			}
		}

		
		// the regen files can be created without any regard to their existence
		private void  CreateRegenFile(System.String inTemplateFileName,
			System.String inNewFilePath, System.String inNewFileName,
			System.String inClassName, DataObjectData inDataObjectData)
		{
			CreateFile(inTemplateFileName, inNewFilePath, inNewFileName,
				inClassName, inDataObjectData);
		}

		// the custom files must only be created if they don't already exist
		private void  CreateCustomFile(System.String inTemplateFileName,
			System.String inNewFilePath, System.String inNewFileName,
			System.String inClassName, DataObjectData inDataObjectData)
		{
			// Custom files are written only once; later runs leave hand-written code in them
			// untouched.
			if(!FileExists(inNewFilePath, inNewFileName))
				CreateFile(inTemplateFileName, inNewFilePath, inNewFileName,
				inClassName, inDataObjectData);
		}

		// common file generatin steps
		private void  CreateFile(System.String inTemplateFileName, System.String inNewFilePath,
			System.String inNewFileName,
			System.String inClassName, DataObjectData inDataObjectData)
		{
			GenForm.ToOutput("    Name = " + inNewFileName);
			GenForm.ToOutput("        Path = " + inNewFilePath + "\n");
			
			generatedFileCount++;
			
			// load the lines of the template
			LoadFile(inTemplateFileName, inNewFilePath, inNewFileName);
			
			// substitute macros
			DoMacroSubstitution(inNewFileName, inClassName, inDataObjectData.Name,
				inDataObjectData.SuperClassName);
			
			// fill the file content
			if(inNewFileName.Equals(inDataObjectData.Name + "ReGen.cs"))
			{
				// this edit must precede the relocation of the line numbers of
				// the accessor end markers downward
				CreateFields(inNewFileName, inDataObjectData, false);
				CreateFieldAccessMethods(inNewFileName, inDataObjectData, false);
				// This inserts at the start of the accessor section, above the accessors the
				// previous call put there.
				CreateGetPrimaryKeyMethod(inNewFileName, inDataObjectData);
				CreateEqualMethod(inNewFileName, inDataObjectData, false);
				CreateValidateRequiredFieldsMethod(inNewFileName, inDataObjectData);
			}
			else if(inNewFileName.IndexOf("PrimaryKeyReGen.cs")>-1)
			{
				CreateFields(inNewFileName, inDataObjectData, true);
				CreateFieldAccessMethods(inNewFileName, inDataObjectData, true);
				CreateEqualMethod(inNewFileName, inDataObjectData, true);
				CreateGetPKFromResultSetMethod(inNewFileName, inDataObjectData);
				CreatePKToStringMethod(inNewFileName, inDataObjectData);
				CreatePKConstructor(inNewFileName, inClassName, inDataObjectData);
			}
			else if(inNewFileName.IndexOf("PrimaryKey.cs")>-1)
			{
				CreatePKConstructor(inNewFileName, inClassName, inDataObjectData);
			}
			else if(inNewFileName.IndexOf("DbDataSourceReGen.cs")>-1)
			{
				CreateBindInStatementMethods(inNewFileName, inDataObjectData);
				CreateSetSqlServerIdentityColumnValueMethod(inNewFileName, inDataObjectData);
				CreateGetFromResultSetMethod(inNewFileName, inDataObjectData);
				CreateFindAllMethods(inNewFileName, inDataObjectData);
				CreateFindOneMethods(inNewFileName, inDataObjectData);
			}
			else if(inNewFileName.IndexOf("DbDataSourceReGen.config")>-1)
			{
				CreatePersistenceSQLStatements(inNewFileName, inDataObjectData);
				CreateSQLSafeUpdateStatement(inNewFileName, inDataObjectData);
				CreatePersistanceTables(inNewFileName, inDataObjectData);
				CreateFindMethodSQL(inNewFileName, inDataObjectData);
			}
			else if(inNewFileName.IndexOf("FactoryReGen.cs")>-1)
			{
				// the model generator already calls create empty factory
				// methods for us
				CreateFindAllMethods(inNewFileName, inDataObjectData);
				CreateFindOneMethods(inNewFileName, inDataObjectData);
			}

			// write out the file
			WriteFile(inNewFilePath, inNewFileName);
		}
		
		// emit the code that generates both the dataobject
		// and it's primary key class.
		private void CreateFields(string inFileName,
			DataObjectData inDataObjectData,
			bool inForPK)
		{
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where do the accessors go in the regen file
			int lineIndex = FindLineInFile(inFileName, START_OF_FIELD_DECLARATIONS);
			
				
			if(lineIndex>-1)
			{
				
				
				string newFieldDecl = null;
				bool doField = false;
				
				
				// Primary key fields are left out of a subclassed data object; the key class gets
				// only key fields.
				foreach(FieldData theFieldData in inDataObjectData.Fields)
				{
					// inForPK	| hasSuper	|	primary key && hasSuper  doField
					// false	| true		|	false					 true
					// false	| false		|	n/a						 true
					
					// true		| false		|	true					 true
					// true		| true		|	not possible
					
					doField = 	(!inForPK	&&		(
						(inDataObjectData.HasSuperClass() && !theFieldData.IsPrimaryKeyField()) ||
						 (!inDataObjectData.HasSuperClass())));
					
					doField = doField || (inForPK && theFieldData.IsPrimaryKeyField());
										
						  
					if(doField)
					{
						newFieldDecl = BuildFieldDeclaration(theFieldData);

						// add content
						fileContent.Insert(lineIndex++, newFieldDecl);
					}
				}
				
				// The timestamp declaration goes in at the same index as this blank line, so it
				// sits just above it.
				fileContent.Insert(lineIndex, "\n");
				
				FieldData theTimestampField = null;
				
				// add timestamp, if there is one and for dataobject regen, don't do PK
				if(!inForPK)
				{
					theTimestampField = inDataObjectData.TimestampField;
					if(theTimestampField != null)
					{
						newFieldDecl = BuildFieldDeclaration(theTimestampField);

						// add content
						fileContent.Insert(lineIndex, newFieldDecl);
					}
				}
				
				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}

		// for fields
		private string BuildFieldDeclaration(FieldData inField)
		{
			string comments = "";

			// build comments
			if(inField.Comments != null && inField.Comments.Length>0)
				comments = comments + inField.Comments + "\n\t\t// ";
			comments += "<b>Persistence:</b>";

			if(inField.IsReadWrite)
				comments += "Read-write";
			else
				comments += "Read-only";

			if(inField.IsPersistable)
				comments += " Persistent";
			else
				comments += " Nonpersistent";

			string dataType = inField.DataType;
			
			if(dataType.Equals("DateTime"))
			{
				comments += "\n\t\t// This field persists only the date and not time.";
			}
			else if(dataType.Equals("MLFStringBoolean"))
			{
				dataType = "bool";
				comments += "\n\t\t// This field persists bool values as Strings in the database." +
					"\n\t\t// The class AGBoolean in the MLF utils package does the conversion." +
					"\n\t\t// The string constants the bool values are converted from and to " +
					"\n\t\t// can be changed by adding (or changing) the following properties in the " +
					"\n\t\t// model.properties file:" +
					"\n\t\t//\tTRUE_STRING_VALUE = true." +
					"\n\t\t//\tFALSE_STRING_VALUE = false.";
			}

			string newFieldDecl = "\n\t\t// Holds value of field " +
				inField.FieldName +
				".\n\t\t//" +
				"\n\t\t// " + comments +
				"\n\t\t//" +
				"\n\t\tprotected " +
				dataType + " " + inField.FieldName;
			
			// default value if any
			if(inField.DefaultValue != null && inField.DefaultValue.Length>0)
				newFieldDecl = newFieldDecl + " = " + inField.DefaultValue;

			newFieldDecl = newFieldDecl + ";";

			return newFieldDecl;
		}
		
		// emit the getters and setter content for the needed fields
		// don't need setters if there is no need to make a setter method for
		// the timestamp
		private void CreateFieldAccessMethods(string inFileName,
			DataObjectData inDataObjectData,
			bool inForPK)
		{
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where do the accessors go in the regen file
			int lineIndex = FindLineInFile(inFileName, START_OF_FIELD_ACCESSORS);

			if(lineIndex>-1)
			{
				
				bool doField = false;
				string accessMethods = null;
				
				foreach(FieldData theFieldData in inDataObjectData.Fields)
				{
					// inForPK	| hasSuper	|	primary key && hasSuper  doField
					// false	| true		|	false					 true
					// false	| false		|	n/a						 true
					
					// true		| false		|	true					 true
					// true		| true		|	not possible
					
					doField = 	(!inForPK	&&		(
						(inDataObjectData.HasSuperClass() && !theFieldData.IsPrimaryKeyField()) ||
						 (!inDataObjectData.HasSuperClass())));
					
					doField = doField || (inForPK && theFieldData.IsPrimaryKeyField());
										
					if(doField)
					{
						accessMethods = BuildAccessorMethodsForField(theFieldData, inForPK);

						// add content
						fileContent.Insert(lineIndex++, accessMethods);
					}
				}
				
				FieldData theTimestampField = null;
				// add timestamp, if there is one and it's not PK
				if(!inForPK)
				{
					theTimestampField = inDataObjectData.TimestampField;
					if(theTimestampField != null)
					{
						accessMethods = BuildAccessorMethodsForField(theTimestampField, inForPK);

						// add content
						fileContent.Insert(lineIndex, accessMethods);
					}
				}
				
				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}
		
		// produce the getter and setter methods of the field
		private string BuildAccessorMethodsForField(FieldData inField, bool inForPK)
		{
			string accessorMethods = null;
			string fieldName = inField.FieldName;
			string setterValidation = "";
			string checkMethod = "";
			string methodOverride = "";
			// Only access codes starting with "RW" get a setter; key class properties always get
			// one.
			bool needSetter = inField.Access.StartsWith("RW")?true:inForPK;
			string dataType = inField.DataType;
			if(dataType.Equals("MLFStringBoolean"))
				dataType = "bool";

			// if this is for the data object and not the PK
			if(!inForPK)
			{
				// does it need to be overridden
				if(inField.FieldName.Equals("updateTimestamp"))
				{
					methodOverride = "override ";
				}

				// can this length of string column hold this string value
				if(dataType.IndexOf("string")>-1)
				{
					checkMethod = "value == null || value.Length <= " + inField.Size;

					if(inField.FieldValidationLogic != null &&
						inField.FieldValidationLogic.Trim().Length > 0)
						checkMethod = checkMethod + " && " + inField.FieldValidationLogic;

					setterValidation = "\t\t\t\tValidateAttribute(\"" +
						fieldName + "\", " +
						checkMethod + ", value);\n";
				}
				else if(dataType.IndexOf("int")>-1 || dataType.IndexOf("double")>-1 ||
					 dataType.IndexOf("long")>-1)
				{
					// size is number of allowable digits left of decimal point
					double theMaxIntegerValue = 1;
					// Size is the count of integer digits; e.g. Size 3 gives 10*10*10 = 1000,
					// minus one, so the limit is 999.
					for(int i=1; i<=inField.Size; i++)
						theMaxIntegerValue *= 10;
					
					// subtract one to make it 99, 999,9999....
					theMaxIntegerValue = theMaxIntegerValue - 1;

					// Limits above 2147483647 get a "d" suffix so the emitted literal is a double,
					// not an int constant that overflows.
					checkMethod = "value <= " + theMaxIntegerValue +
						(theMaxIntegerValue>int.MaxValue?"d":"");

					if(inField.FieldValidationLogic != null &&
						inField.FieldValidationLogic.Trim().Length > 0)
						checkMethod = checkMethod + " && " + inField.FieldValidationLogic;

					setterValidation = "\t\t\t\tValidateAttribute(\"" +
						fieldName + "\", " +
						checkMethod +
						", value.ToString());\n";
				}
				else if(inField.FieldValidationLogic != null &&
						inField.FieldValidationLogic.Trim().Length > 0)
				{
					checkMethod = inField.FieldValidationLogic;

					setterValidation = "\t\t\t\tValidateAttribute(\"" +
						fieldName + "\", " +
						checkMethod + ", value.ToString());\n";
				}
				else
					setterValidation = "";
			}


			string comments = "<b>Persistence:</b>";

			if(needSetter)
				comments += "Read-write";
			else
				comments += "Read-only";

			if(inField.IsPersistable)
				comments += " Persistent";
			else
				comments += " Nonpersistent";

			accessorMethods = "\n\t\t// <summary> Property " + fieldName +
				".\n\t\t// <br>\n\t\t// " + comments + "\n\t\t// <br>\n\t\t// <code>" +
				checkMethod + "</code>\n\t\t// " +
				"<param name=\"in" +
				StringUtils.UpperFirstChar(fieldName) + "\"></param>\n\t\t// </summary>\n\t\tpublic " +
				
				methodOverride + dataType +
				" " + StringUtils.UpperFirstChar(fieldName) +
				"\n\t\t{\n\t\t\tget\n\t\t\t{\n\t\t\t\treturn this." + fieldName +
				";\n\t\t\t}\n";
				
			if(needSetter)
			{
				accessorMethods = accessorMethods + "\t\t\tset\n\t\t\t{\n" + setterValidation +
					"\t\t\t\tthis." + fieldName + " = value;\n";
				
				if(!inForPK)
					accessorMethods = accessorMethods + "\t\t\t\tDirty = true;\n";
				
					// The closing brace of the setter is added whether or not the Dirty line was
					// added.
					accessorMethods = accessorMethods + "\t\t\t}\n";
			}

			accessorMethods = accessorMethods + "\t\t}\n";

			return accessorMethods;
		}
		
		// emit the equals method
		private void  CreateEqualMethod(System.String inFileName,
			DataObjectData inDataObjectData, bool inForPK)
		{
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where do the accessors go in the regen file
			int lineIndex = FindLineInFile(inFileName, START_OF_EQUALS_METHOD);

			if(lineIndex>-1)
			{
				string compareLogic = null;
				string dataType = null;

				string objectName = inDataObjectData.Name;

				string evalOperator = "";
				int fieldCount = 1;
				System.Text.StringBuilder doEquals =
					new System.Text.StringBuilder("\n\t\t// <summary>" +
					"\n\t\t// Returns true if this instance is equal to a provided" +
					"\n\t\t// instance based upon a comparison of field values" +
					"\n\t\t// that determine equality." +
					"\n\t\t// </summary>" +
					"\n\t\t// <param name=\"inObject\" the Object we are comparing this one to</param>" +
					"\n\t\t //" +
					"\n\t\tpublic override bool Equals(Object inObject) {" +
					"\n\t\t\tbool isEqual = base.Equals(inObject);");
				
				if(inForPK)
				{
					doEquals.Append(
						"\n\t\t\t" +
						objectName +
						"PrimaryKey the" + objectName + "PrimaryKey = null;");
					doEquals.Append(
						"\n\t\t\ttry {" +
						"\n\t\t\t    the" + objectName + "PrimaryKey = ((" + objectName +
						"PrimaryKey) inObject);" +
						"\n\t\t\t}" +
						"\n\t\t\tcatch (Exception ex)" +
						"\n\t\t\t{" +
						"\n\t\t\t    throw new MLFRuntimeException(this.GetType(), \"Equals\", \"The types of the PrimaryKey being compared \" +" +
						"\n\t\t\t    \"are not the same. PrimaryKey 1: \" + this.GetType() +" +
						"\n\t\t\t    \"\\nPrimaryKey 2: \" + inObject.GetType());" +
						"\n\t\t\t}");
				}
				else
				{
					
					doEquals.Append(
						"\n\t\t\t" + objectName +
						" the" + objectName + " = ((" + objectName + ") inObject);\n");
				}

				string compareField = null;
				string comaparision = null;
				
				foreach(FieldData theFieldData in inDataObjectData.Fields)
				{
					if( !inForPK || ( inForPK && theFieldData.IsPrimaryKeyField() ))
					{
						dataType = theFieldData.DataType;
						if(dataType.ToUpper().Equals(
							"MLFStringBoolean".ToUpper()))
							dataType = "bool";
						
						// From the second compared field on, each result is and-ed with the ones
						// before it.
						if(fieldCount>1)
							evalOperator = "isEqual && ";
						else
							evalOperator = "";

						if(inForPK)
							compareField = "the" + inDataObjectData.Name + "PrimaryKey";
						else
							compareField = "the" + inDataObjectData.Name;
							
						comaparision = 
							"(\n\t\t\t\t(this." +
							StringUtils.UpperFirstChar(theFieldData.FieldName) + " == null && " +
							compareField + "." +
							StringUtils.UpperFirstChar(theFieldData.FieldName) + " == null) ||" +
							"\n\t\t\t\t!(this." +
							StringUtils.UpperFirstChar(theFieldData.FieldName) + " == null || " +
							compareField + "." +
							StringUtils.UpperFirstChar(theFieldData.FieldName) + " == null) &&\n";
						
						// equals for these
						if(dataType.Equals("string"))
						{
							compareLogic = 
								"\n\t\t\tisEqual = " + evalOperator +
								comaparision +
								"                this." + StringUtils.UpperFirstChar(theFieldData.FieldName) +
								".Equals(" + compareField + "." +
								StringUtils.UpperFirstChar(theFieldData.FieldName) + "));\n";
						}
						else if(dataType.Equals("DateTime"))
						{
							compareLogic =
								"\n\t\t\tisEqual = " + evalOperator +
								"this." + StringUtils.UpperFirstChar(theFieldData.FieldName) +
								".CompareTo(" + compareField + "." +
								StringUtils.UpperFirstChar(theFieldData.FieldName) + ") == 0;\n";
						}
						else if(dataType.Equals("bool"))
						{
							compareLogic =
								"\n\t\t\tisEqual = " + evalOperator +
								"this." + StringUtils.UpperFirstChar(theFieldData.FieldName) +
								" == " + compareField + "." +
								StringUtils.UpperFirstChar(theFieldData.FieldName) + ";\n";
						}
						else if(IsPrimitive(dataType))
						{
							compareLogic =
								"\n\t\t\tisEqual = " + evalOperator +
								"this." + StringUtils.UpperFirstChar(theFieldData.FieldName) +
								" == " + compareField + "." +
								StringUtils.UpperFirstChar(theFieldData.FieldName) + ";\n";
						}
						else
						{
							compareLogic =
								"\n\t\t\t\tisEqual = " + evalOperator +
								comaparision +
								"                this." + StringUtils.UpperFirstChar(theFieldData.FieldName) +
								" == " + compareField + "." +
								StringUtils.UpperFirstChar(theFieldData.FieldName) + ");\n";
						}
								
						fieldCount++;
								
						doEquals.Append(compareLogic);
					}
				}
				
				doEquals.Append("\n\n\t\t\treturn isEqual;");
				
				doEquals.Append("\n\t\t}");

				fileContent.Insert(lineIndex++, doEquals.ToString());

				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}
		
		// emit the validator method
		private void  CreateValidateRequiredFieldsMethod(System.String inFileName,
			DataObjectData inDataObjectData)
		{
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where do the accessors go in the regen file
			int lineIndex = FindLineInFile(inFileName, START_OF_VALIDATION_METHOD);

			if(lineIndex>-1)
			{
				string compareLogic = null;
				string dataType = null;

				string fieldName = null;

				string objectName = inDataObjectData.Name;
				
				System.Text.StringBuilder validateRequired =
					new System.Text.StringBuilder("\n\t\t// <summary>" +
					"\n\t\t// Validates that the required fields have non-null values." +
					"\n\t\t// </summary>" +
					"\n\t\tpublic virtual void Validate" + objectName +
					"RequiredFields(ValidationErrorSet inValidationErrorSet) {");
				
				foreach(FieldData theFieldData in inDataObjectData.Fields)
				{
					fieldName = theFieldData.FieldName;
					dataType = theFieldData.DataType;

					if(dataType.ToUpper().Equals("MLFStringBoolean".ToUpper()))
						dataType = "bool";
					else
						dataType = theFieldData.DataType;

					if(theFieldData.IsRequired() &&
						!dataType.Equals("DateTime") && !IsPrimitive(dataType))
					{
						compareLogic = 
							"\n\n\t\t\tif (this." + fieldName + " == null) {" +
							"\n\t\t\t\tString theErrorID = \"" + objectName.ToUpper() + "." +
							fieldName.ToUpper() + ".REQUIRED\";" +
							"\n\t\t\t\tString theErrorValue = \"The field " +
							fieldName + " is required and has a null value\";" +
							"\n\t\t\t\tValidationError theValidationError = new ValidationError" +
							"(theErrorID,theErrorValue);" +
							"\n\t\t\t\ttheValidationError.DataObjectClassName = this.GetType().Name;" +
							"\n\t\t\t\tinValidationErrorSet.AddError(theValidationError);" +
							"\n\t\t\t}";
						
						validateRequired.Append(compareLogic);
					}
				}
				
				validateRequired.Append("\n\t\t}");

				fileContent.Insert(lineIndex++, validateRequired.ToString());

				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}
		
		// create that PK constructor
		private void  CreatePKConstructor(System.String inFileName,
			System.String inClassName,
			DataObjectData inDataObjectData)
		{
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where do the accessors go in the regen file
			int lineIndex = FindLineInFile(inFileName, START_OF_PK_METHODS);

			if(lineIndex>-1)
			{
				
				System.Text.StringBuilder doPKConstructor =
					new System.Text.StringBuilder("\n\t\tpublic  " +
					inClassName +
					"(" + BuildPKFieldsParamListString(inDataObjectData, true) + ")");
				
				// is there no gen PK class
				if(!inClassName.EndsWith("Gen"))
				{
					doPKConstructor.Append(":base(" +
						BuildPKFieldsParamListString(inDataObjectData, false) +
						")\n\t\t{");
				}
				// otherwise we are the base or gen class
				else
				{

					doPKConstructor.Append("\n\t\t{");
						
					foreach(FieldData theFieldData in inDataObjectData.Fields)
					{
						if(theFieldData.IsPrimaryKeyField())
						{
							
							doPKConstructor.Append("\n\t\t\t" +
								StringUtils.UpperFirstChar(theFieldData.FieldName) + " = in" +
								StringUtils.UpperFirstChar(theFieldData.FieldName) + ";");
						}
					}
				}

				doPKConstructor.Append("\n\t\t}");

				fileContent.Insert(lineIndex++, doPKConstructor.ToString());
				
				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}
		
		// generate the method
		private void  CreateGetPrimaryKeyMethod(System.String inFileName,
			DataObjectData inDataObjectData)
		{
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where do the accessors go in the regen file
			int lineIndex = FindLineInFile(inFileName, START_OF_FIELD_ACCESSORS);
			
			if(lineIndex>-1)
			{
				
				System.Text.StringBuilder getPrimaryKey =
					new System.Text.StringBuilder(
					"\n\t\t// Return the DataObject's primary key value.\n\t\tpublic override PrimaryKey PrimaryKey" +
					"\n\t\t{" +
					"\n\t\t\tget" +
					"\n\t\t\t{");
				
				if(inDataObjectData.NeedsCustomKeyClass())
				{
					getPrimaryKey.Append("\n\t\t\t\treturn new " + 
						inDataObjectData.Name + "PrimaryKey(" +
						BuildPKGetterParamListString(inDataObjectData) +
						");");
				}
				else
				{
					getPrimaryKey.Append("\n\t\t\t\treturn new " + 
						StringUtils.UpperFirstChar(inDataObjectData.FirstPrimaryKeyDataType) +
						"PrimaryKey(" +
						BuildPKGetterParamListString(inDataObjectData) +
						");");
				}
				
				getPrimaryKey.Append("\n\t\t\t}" +
					"\n\t\t}");

				fileContent.Insert(lineIndex++, getPrimaryKey.ToString());

				
				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}

		
		// create the method
		private void  CreateGetPKFromResultSetMethod(string inFileName,
			DataObjectData inDataObjectData)
		{
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where do the accessors go in the regen file
			int lineIndex = FindLineInFile(inFileName, START_OF_PK_METHODS);

			if(lineIndex>-1)
			{
				
				string dataType = null;

				System.Text.StringBuilder doPKFromResultSet =
					new System.Text.StringBuilder("\n\t\tpublic override void GetFromResultSet(DataRow inRow, int inColumnIndex)" +
					"\n\t\t{");

				string resultSetCreator = null;

				string beforeString = null;
				string afterString = null;
				
				foreach(FieldData theFieldData in inDataObjectData.Fields)
				{
					beforeString = "";
					afterString = "";
					
					if(theFieldData.IsPrimaryKeyField())
					{
						dataType = theFieldData.DataType;

						if(theFieldData.IsOfEnumerationType())
						{
							String secondClassName = StringUtils.UpperFirstChar(dataType);
							beforeString = secondClassName + ".get" +
								secondClassName + "Instance(";
							afterString = afterString + ".ToString())";
							
							dataType = "string";
						}
						else if(theFieldData.DataType.Equals("MLFStringBoolean"))
						{
							dataType = "string";
							if(theFieldData.IsPersistable)
								beforeString = "AGBoolean.ToBoolean(";
							else
								beforeString = "AGBoolean.ToBooleanObject(";
							afterString = afterString + ".ToString())";
						}
						else if(theFieldData.DataType.Equals("string"))
						{
							beforeString = "";
							afterString = afterString + ".ToString()";
						}
						else if(theFieldData.DataType.Equals("double"))
						{
							beforeString = "Convert.ToDouble(";
							afterString = afterString + ")";
						}
						else if(theFieldData.DataType.Equals("bool"))
						{
							beforeString = "Convert.ToBoolean(";
							afterString = afterString + ")";
						}
						else if(theFieldData.DataType.Equals("int"))
						{
							beforeString = "Convert.ToInt32(";
							afterString = afterString + ")";
						}
						else if(theFieldData.DataType.Equals("DateTime"))
						{	
							beforeString = "Convert.ToDateTime(";
							afterString = afterString + ")";
						}
						
						// The column index is bumped after each read, so key columns must come
						// back in the same order as key fields in the sheet.
						resultSetCreator = beforeString + "inRow[inColumnIndex++]" + afterString;
						
						doPKFromResultSet.Append("\n\t\t\t" +
							StringUtils.UpperFirstChar(theFieldData.FieldName) + " = " +
							resultSetCreator + ";");
					}
				}

				doPKFromResultSet.Append("\n\t\t}");

				fileContent.Insert(lineIndex++, doPKFromResultSet.ToString());

				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}
		
		// create the method
		private void  CreatePKSetInStatementMethod(System.String inFileName,
			DataObjectData inDataObjectData)
		{
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where do the accessors go in the regen file
			int lineIndex = FindLineInFile(inFileName, START_OF_PK_METHODS);

			if(lineIndex>-1)
			{
				
				string dataType = null;

				string fieldName = null;
				
				System.Text.StringBuilder doPKSetInStatement =
					new System.Text.StringBuilder(
					"\n\t\tpublic void SetInStatement(OleDbCommand inStatement, int inBindPosition)" +
					"\n\t\t{");

				string resultSetCreator = null;
				
				foreach(FieldData theFieldData in inDataObjectData.Fields)
				{
					if(theFieldData.IsPrimaryKeyField())
					{
						dataType = theFieldData.DataType;
						
						if(dataType.Equals("bool"))
							dataType = "string";

						
						fieldName = StringUtils.UpperFirstChar(theFieldData.FieldName);
						resultSetCreator = ConvertByDataTypeString(theFieldData, fieldName, FROM);

						doPKSetInStatement.Append(
							"\n\t\t\t\tinStatement.set" +
							StringUtils.UpperFirstChar(dataType) +
							"(inBindPosition++, " + resultSetCreator + ");");
					}
				}

				doPKSetInStatement.Append("\n\t\t}");

				fileContent.Insert(lineIndex++, doPKSetInStatement.ToString());

				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}

		// create the method
		private void  CreatePKToStringMethod(System.String inFileName,
			DataObjectData inDataObjectData)
		{
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where do the accessors go in the regen file
			int lineIndex = FindLineInFile(inFileName, START_OF_PK_METHODS);

			if(lineIndex>-1)
			{
				
				string toString = null;
				
				System.Text.StringBuilder doToString =
					new System.Text.StringBuilder("\n\t\tpublic override String ToString() {");
				
				doToString.Append("\n\t\t\treturn ");
				
				foreach(FieldData theFieldData in inDataObjectData.Fields)
				{
					if(theFieldData.IsPrimaryKeyField())
					{
						doToString.Append(
							StringUtils.UpperFirstChar(theFieldData.FieldName) + ".ToString() + \"|\" + ");
					}
				}
				
				toString = doToString.ToString();
				// Drops the trailing separator, e.g. "Id.ToString() + \"|\" + " becomes
				// "Id.ToString()".
				toString = StringUtils.TrimStringFromEnd(toString, " + \"|\" + ");
				toString = toString + ";\n\t\t}";
				
				fileContent.Insert(lineIndex++, toString);

				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}

		// create the getFromResultSet() method
		private void  CreateGetFromResultSetMethod(System.String inFileName,
			DataObjectData inDataObjectData)
		{
			// content of the file
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where to insert the method
			int lineIndex = FindLineInFile(inFileName, START_OF_PERSISTENCE_OVERRIDES);

			if(lineIndex>-1)
			{
				string beforeString;
				string afterString;
				string dataType;
				string objectName = inDataObjectData.Name;
				int fieldCount = 0;
				
				// content string
				string genExecutableCode = "\n\t\t// <summary> Returns a new DataObject that is popluated with data from the current" +
					"\n\t\t// row in the provided OleDbDataReader." +
					"\n\t\t// </summary>" +
					"\n\t\t// <param name=\"inResultSet\">the OleDbDataReader from which " +
					"the DataObject is populated</param>" +
					"\n\t\t// @throws SQLException" +
					"\n\t\t// @throws FieldValidationFailedException if field-level validation failed" +
					"\n\t\t// while populated the DataObject with data" +
					"\n\t\t// @return the new populated DataObject" +
					"\n\t\tprotected override DataObject GetDataObjectFromResultSet(DataRow inRow, DataObject inDataObject, int inColumnIndex) {\n";

				genExecutableCode = genExecutableCode +
					"\n\t\t\t" + objectName +
					" the" + objectName + " = null;" +
					"\n\t\t\tif (inDataObject != null) {" +
					"\n\t\t\t\t// if we are passing in a data object instance from a subclass then use it" +
					"\n\t\t\t\tthe" + objectName + "= ((" + objectName + ") inDataObject);" +
					"\n\t\t\t} else {" +
					"\n\t\t\t\t// otherwise get a new instance from the factory" +
					"\n\t\t\t\tthe" + objectName + "= ((" + objectName +
					") DataObjectFactory.InstantiateDataObject());" +
					"\n\t\t\t}\n";
				// for each field
				// create the attribute contents now
				foreach(FieldData theFieldData in inDataObjectData.Fields)
				{
					fieldCount++;
					 
					 
					dataType = theFieldData.DataType;

					beforeString = "";
					afterString = "";
					
					// getOrdinal() is used to hard assign the column order,
					// but instead of using a convention where we have an ordinal variable
					// for each field, then use the loop counter
					if(theFieldData.IsOfEnumerationType())
					{
						dataType = StringUtils.UpperFirstChar(dataType);
						beforeString = dataType + ".Get" + dataType + "Instance(";
						afterString = afterString + ".ToString())";
						dataType = "string";
					}
					else if(theFieldData.DataType.Equals("MLFStringBoolean"))
					{
						dataType = "string";
						if(theFieldData.IsPersistable)
							beforeString = "AGBoolean.ToBoolean(";
						else
							beforeString = "AGBoolean.ToBooleanObject(";
						afterString = afterString + ".ToString())";
					}
					else if(theFieldData.DataType.Equals("string"))
					{
						beforeString = "";
						afterString = afterString + ".ToString()";
					}
					else if(theFieldData.DataType.Equals("bool"))
					{
						beforeString = "Convert.ToBoolean(";
						afterString = afterString + ")";
					}
					else if(theFieldData.DataType.Equals("int"))
					{
						beforeString = "Convert.ToInt32(";
						afterString = afterString + ")";
					}
					else if(theFieldData.DataType.Equals("DateTime"))
					{	
						beforeString = "Convert.ToDateTime(";
						afterString = afterString + ")";
					}
					else
					{
						beforeString = "Convert.To" + StringUtils.UpperFirstChar(dataType) +
							"(";
						afterString = afterString + ")";
					}

					string nullCheck;
					// The first field reads the index passed in; every later field pre-increments
					// it, so fields must be selected in the order they are listed.
					if(fieldCount == 1)
						nullCheck = "\n\t\t\tif (!inRow[inColumnIndex].Equals(DBNull.Value)) {";
					else
						nullCheck = "\n\t\t\tif (!inRow[++inColumnIndex].Equals(DBNull.Value)) {";

					string setMethod = null;

					if(theFieldData.IsReadWrite)
					{
						setMethod = "\n\t\t\t\tthe" + objectName + "." +
							StringUtils.UpperFirstChar(theFieldData.FieldName) + " = ";
					}
					else
					{
						setMethod = "\n\t\t\t\tSetReadOnlyDataObjectField(the" + objectName + ", \"" +
							theFieldData.FieldName + "\", ";
						afterString = afterString + ")";
						if(dataType.Equals("DateTime"))
							beforeString = beforeString + "(DateTime) ";
						else if(dataType.Equals("string"))
							beforeString = beforeString + "(string) ";
					}

					// persisted as different value in index
					if(theFieldData.PersistsAsNull)
					{
						// When a persist-as-null value is set, a database null puts that value
						// into the field instead.
						genExecutableCode = genExecutableCode + nullCheck + setMethod +
							beforeString + "inRow[inColumnIndex]" + afterString + ";\n\t\t\t}";
							
						// alter what we put into the else of the null check
						genExecutableCode = genExecutableCode + "\n\t\t\telse {" +
							"\t\t\t\t" + setMethod + theFieldData.PersistAsNullValue + ";\n\t\t\t}";
					}
					else
					{
						genExecutableCode = genExecutableCode + nullCheck + setMethod +
							beforeString + "inRow[inColumnIndex]" + afterString + ";\n\t\t\t}";
					}
				}

				// add time stamp if there is one
				if(inDataObjectData.TimestampField != null)
					genExecutableCode =	genExecutableCode +
						"\n\n\t\t\tif (UseSafeUpdate())\n\t\t\t{" +
						"\n\t\t\t\tSetReadOnlyDataObjectField(the" + objectName + ", \"updateTimestamp\", " +
						"InstantiateUpdateTimestamp(inRow, ++inColumnIndex));" +
						"\n\t\t\t}";
					
				// ASSEMBLE THE REST OF THE GET DO
				genExecutableCode = genExecutableCode +
					"\n\n\t\t\t// init the DataObject" +
					"\n\t\t\tthe" + objectName + ".PostFindHook();" +
					"\n\n\t\t\t// reset the dirty flag" +
					"\n\t\t\tthe" + objectName + ".Dirty = false;" +
					"\n\n\t\t\t// now pass the data object on to the super class" +
					"\n\t\t\tthe" + objectName + " = ((" + objectName +
					") base.GetDataObjectFromResultSet(inRow, the" +
					objectName + ", ++inColumnIndex));";
					
				// return last element
				genExecutableCode = genExecutableCode +
					"\n\n\t\t\treturn the" + objectName + ";";
					
				// close method
				genExecutableCode = genExecutableCode +
					"\n\t\t}";

				fileContent.Insert(lineIndex++, genExecutableCode);
				
				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}
		
		// create the getSqlServerIdentityColumnValue() method
		private void  CreateGetSqlServerIdentityColumnValue(System.String inFileName,
			System.String inClassName,
			DataObjectData inDataObjectData)
		{
			// content of the file
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where to insert the method
			int lineIndex = FindLineInFile(inFileName, START_OF_PK_METHODS);

			if(lineIndex>-1)
			{
				
				System.Text.StringBuilder doGetSqlServerIdentityColumnValue =
					new System.Text.StringBuilder("\n" +
					"\t\t/// <summary>" +
					"\n" +
					"\t\t/// Retrieves the newly created identity column value, if\n\t\t///  it exists." +
					"\n" +
					"\t\t/// This method my be overriden to change the default behaviour." +
					"\n\t\t/// </summary>" +
					"\n\t\tprotected internal virtual void  GetSqlServerIdentityColumnValue(DataObject inDataObject,\n" +
					"\t\t\tSystem.String inSQLTableName, \n" +
					"\t\t\tOleDbConnection inConnection,\n" +
					"\t\t\tOleDbTransaction inTransaction)" +
					"\n\t\t{" +
					"\n\t\t}");

				fileContent.Insert(lineIndex++, doGetSqlServerIdentityColumnValue.ToString());

				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}

		
		// create the methods that are called by the overrideUpateStatement
		// and overrideInstetStatment methods
		private void CreateBindInStatementMethods(string inFileName,
			DataObjectData inDataObjectData)
		{
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where do the accessors go in the regen file
			int lineIndex = FindLineInFile(inFileName, START_OF_PERSISTENCE_OVERRIDES);

			if(lineIndex>-1)
			{
				string theExecutableCode = null;
				
				System.Text.StringBuilder doOverrideBindPrimaryKeyFields =
					new System.Text.StringBuilder(
					"\n\t\t/// <summary>Invoked by the DbDataSource superclass' overrideInsert, overrideUpdate" +
					"\n\t\t/// and overrideDelete methods to bind non-primary key values from" +
					"\n\t\t///  a DataObject parameter into a prepared statement parameter." +
					"\n\t\t/// <br>" +
					"\n\t\t/// This method is invoked for each database table the DataObject to which" +
					"\n\t\t/// the DataObject persists. Only the fields that persist to the table name" +
					"\n\t\t/// parameter are bound into the statement." +
					"\n\t\t/// </summary>" +
					"\n\t\t/// <param name=\"inDataObject>the DataObject being either saved or deleted</param>" +
					"\n\t\t/// <param name=\"inTableName>the name of the database table being saved to or deleted from</param>" +
					"\n\t\t/// <param name=\"inColumnIndex>the index of the pind position to set</param>" +
					"\n\t\t/// <param name=\"inStatement>the prepared statement to bind values into</param>" +
					"\n\t\t/// @throws SQLException  */" +
					"\n\t\tprotected override void OverrideBindPrimaryKeyFields(CrudAction inAction, \n"
					);
					
				doOverrideBindPrimaryKeyFields.Append(
					"\t\t\tDataObject inDataObject, String inTableName, int inColumnIndex, " +
					"OleDbCommand inStatement) {\n");
					
				System.Text.StringBuilder doOverrideBindNonPrimaryKeyFields =
					new System.Text.StringBuilder(
					"\n\t\t// <summary>Invoked by the DbDataSource superclass' overrideInsert, overrideUpdate" +
					"\n\t\t// and overrideDelete methods to bind primary key values from" +
					"\n\t\t//  a DataObject parameter into a prepared statement parameter." +
					"\n\t\t// <br>" +
					"\n\t\t// This method is invoked for each database table the DataObject to which" +
					"\n\t\t// the DataObject persists. Only the fields that persist to the table name" +
					"\n\t\t// parameter are bound into the statement." +
					"\n\t\t// </summary>" +
					"\n\t\t// <param name=\"inDataObject>the DataObject being either saved or deleted</param>" +
					"\n\t\t// <param name=\"inTableName>the name of the database table being saved to or deleted from</param>" +
					"\n\t\t// <param name=\"inColumnIndex>the index of the pind position to set</param>" +
					"\n\t\t// <param name=\"inStatement>the prepared statement to bind values into</param>" +
					"\n\t\t// @throws SQLException  */" +
					"\n\t\tprotected override int OverrideBindNonPrimaryKeyFields(" +
					"DataObject inDataObject," +
					"String inTableName, int inColumnIndex, OleDbCommand inStatement) {\n");

				string tableName = null;


				
				// for each table this data object touches
				foreach(SqlTableMetaData theSqlTableMetaData in inDataObjectData.Tables)
				{
				
					// persists to this table
					if(theSqlTableMetaData.IsPersist())
					{
						tableName = theSqlTableMetaData.TableName;

						doOverrideBindPrimaryKeyFields.Append(
							"\n\t\t\tif (inTableName.Equals(\"" + tableName + "\")) {");
						doOverrideBindNonPrimaryKeyFields.Append(
							"\n\t\t\tif (inTableName.Equals(\"" + tableName + "\")) {");
						
						// persists to this table
						foreach(SqlColumnMetaData theNonPkSqlColumnMetaData in theSqlTableMetaData.NonPkColumns)
						{
							
							
							if(theNonPkSqlColumnMetaData.Field.IsPersistable)
							{
								theExecutableCode = GetBindInStatementFragment(inDataObjectData, theNonPkSqlColumnMetaData);

								doOverrideBindNonPrimaryKeyFields.Append(theExecutableCode);
							}
						}
						
						foreach(SqlColumnMetaData theSqlColumnMetaData in theSqlTableMetaData.PkColumns)
						{
							theExecutableCode = GetBindInStatementFragment(inDataObjectData, theSqlColumnMetaData);

							doOverrideBindPrimaryKeyFields.Append(theExecutableCode);
						}

						doOverrideBindPrimaryKeyFields.Append("\n\t\t\t}");
						doOverrideBindPrimaryKeyFields.Append(" else ");
						// Each table block is chained with " else ", and the last one is cut off
						// after the loop.
						doOverrideBindNonPrimaryKeyFields.Append("\n\t\t\t}");
						doOverrideBindNonPrimaryKeyFields.Append(" else ");
					}			
				}// end for tables
				
				theExecutableCode =
					StringUtils.TrimStringFromEnd(doOverrideBindPrimaryKeyFields.ToString(), " else ");
				theExecutableCode += "\n\t\t}";
				
				string theNonPkExecutableCode =
					StringUtils.TrimStringFromEnd(doOverrideBindNonPrimaryKeyFields.ToString(), " else ");
				theNonPkExecutableCode += "\n\n\t\t\treturn inColumnIndex;\n\t\t}";
				
				// insert it full
				fileContent.Insert(lineIndex++, theExecutableCode);
				fileContent.Insert(lineIndex++, theNonPkExecutableCode);
				fileContent.Insert(lineIndex++, "\n");
				
				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}

		// produce the bind code fragment for a column of a table
		private String GetBindInStatementFragment(DataObjectData inDataObjectData, SqlColumnMetaData inSqlColumnMetaData)
		{
			string dataType = inSqlColumnMetaData.Field.DataType;
			string prepend = "";
			string append = "";

			// if is ennumerate - redefine as string and change the conversion to a
			// toString instead of just a cast()
			if(inSqlColumnMetaData.Field.IsOfEnumerationType())
			{
				prepend = "";
				append = ".ToString()";
				
				dataType = "string";
			}
			// is string - put in the quote avoidance code
			else if (dataType.Equals("string"))
			{
				// Single quotes in string values are replaced before binding.
				prepend = "StringUtils.Replace(";
				append = ", \"'\", \"\\'\")";
			}
			else if (dataType.Equals("DateTime"))
			{
				prepend = "";
				append = "";
			}
			else if(inSqlColumnMetaData.Field.DataType.Equals("MLFStringBoolean"))
			{
				dataType = "string";
				prepend = "AGBoolean.FromBoolean(";
				append = ")";
			}

			string attributeName = dataType;
			
			// The identity key is skipped only on insert and only for its own table, where the
			// database makes the value.
			bool isSqlServerIndentityField = inSqlColumnMetaData.Field.IsSqlServerIndentityField &&
					inSqlColumnMetaData.Table.TableName.Equals(inSqlColumnMetaData.Field.SqlTableName);
			
			// Only numeric types can take a database null in place of their persist-as-null value.
			bool mayBeNull = inSqlColumnMetaData.Field.PersistsAsNull &&
				(attributeName.ToUpper().Equals("INT") ||
				attributeName.ToUpper().Equals("LONG") ||
				attributeName.ToUpper().Equals("DOUBLE") ||
				attributeName.ToUpper().Equals("FLOAT") ||
				attributeName.ToUpper().Equals("DECIMAL") ||
				attributeName.ToUpper().Equals("SHORT") ||
				attributeName.ToUpper().Equals("BYTE"));

			string theExecutableCode = null;
			string whiteSpaceBefore = null;
			String nullCheckLeft = null;
			
			if(isSqlServerIndentityField)
			{
				nullCheckLeft = "\n\n\t\t\t\tif (!inAction.Equals(CrudAction.INSERT))\n\t\t\t\t{";
						
				whiteSpaceBefore = "\n\t\t\t\t\t";
			}
			else
				whiteSpaceBefore = "\n\t\t\t\t";
			
			theExecutableCode = nullCheckLeft + whiteSpaceBefore +
				"inStatement.Parameters.Add(inStatement.CreateParameter());" +
				whiteSpaceBefore +
				"inStatement.Parameters[inColumnIndex - 1].OleDbType = " +
				ConvertToOleDbType(dataType) + ";";
			
			// increase this to support setting null
			if(mayBeNull)
			{
				string persistAsNullValue = inSqlColumnMetaData.Field.PersistAsNullValue;

				// add this extra if for testing for the null
				theExecutableCode = theExecutableCode +
					"\n" +
					whiteSpaceBefore +
					"// do this to allow for setting nulls" +
					whiteSpaceBefore +
					"if (((" + inDataObjectData.Name + ") inDataObject)." +
					StringUtils.UpperFirstChar(inSqlColumnMetaData.Field.FieldName) +
					" == " +
					// so that we are setting null when having to do so
					persistAsNullValue +
					")" + whiteSpaceBefore + "{" + whiteSpaceBefore +
					"\tinStatement.Parameters[inColumnIndex - 1].Value = DBNull.Value;" + whiteSpaceBefore +
					"}" + whiteSpaceBefore + "else"
					+ whiteSpaceBefore + "{";
			}

			theExecutableCode = theExecutableCode +
				whiteSpaceBefore + "inStatement.Parameters[inColumnIndex - 1].Value = " +
				prepend + "((" + inDataObjectData.Name + ") inDataObject)." +
				StringUtils.UpperFirstChar(inSqlColumnMetaData.Field.FieldName) +
				append +
				";";
			
			// close the else clause of the null test
			if(mayBeNull)
				theExecutableCode = theExecutableCode + whiteSpaceBefore + "}\n";

			theExecutableCode = theExecutableCode +
					whiteSpaceBefore + "inColumnIndex++;";
					
			if(isSqlServerIndentityField)
				theExecutableCode += "\n\t\t\t\t}\n";

			return theExecutableCode;
		}

		// create the setSqlServerIdentityColumnValue() method
		private void  CreateSetSqlServerIdentityColumnValueMethod(string inFileName,
			DataObjectData inDataObjectData)
		{
			// content of the file
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where to insert the method
			int lineIndex = FindLineInFile(inFileName, START_OF_PERSISTENCE_OVERRIDES);

			if(lineIndex>-1)
			{

				System.Text.StringBuilder doSetSqlServerIdentityColumnValue =
					new System.Text.StringBuilder("\n" +
					"\t\t/// <summary>\n" +
					"\t\t///  Retrieve the newly created identity column value by table, if\n" +
					"\t\t///  one exists.\n" +
					"\t\t/// </summary>\n" +
					"\t\tprotected override void  SetSqlServerIdentityColumnValue(DataObject inDataObject, \n" +
					"\t\t\tSystem.String inSQLTableName, \n" +
					"\t\t\tOleDbDataReader inDataReader)\n" +
					"\t\t{");

				// for each table this data object touches
				foreach(SqlTableMetaData theSqlTableMetaData in inDataObjectData.Tables)
				{
					// if the table has an identity column
					if(theSqlTableMetaData.HasIdentityColumn)
					{
						doSetSqlServerIdentityColumnValue.Append(
						"\n" +
						"\t\t\tif (inSQLTableName.ToUpper().Equals(\"" + theSqlTableMetaData.TableName.ToUpper() + "\"))" +
						"\n\t\t\t{" +
						"\n\t\t\t\tinDataReader.Read();" +
						"\n\t\t\t\tint theIdentityValue = (int)inDataReader.GetDecimal(0);" +
						"\n" +
						"\n\t\t\t\tSetReadOnlyDataObjectField(" +
						"inDataObject, \"" + inDataObjectData.IdentityField.FieldName + "\", " +
						"theIdentityValue);" +
						"\n\t\t\t}");
					}
				}

				doSetSqlServerIdentityColumnValue.Append("\n\t\t}");

				// actual insertion of the code
				fileContent.Insert(lineIndex++, doSetSqlServerIdentityColumnValue.ToString());

				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}

		
		// create the findAll() methods
		private void  CreateFindAllMethods(System.String inFileName,
			DataObjectData inDataObjectData)
		{
			// content of the file
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where to insert the method
			int lineIndex = FindLineInFile(inFileName, START_OF_FIND_METHODS);

			if(lineIndex>-1)
			{
				
				
				System.Text.StringBuilder doFindAll =
					new System.Text.StringBuilder(
					"\n\t\tpublic virtual DataObjectCollection FindAll()" +
					"\n\t\t{\n");
						
				doFindAll.Append(
					"\n\t\t\treturn FactoryDataSource.FindDataObjectCollection(\"findAllSql\", " +
					"new SearchConstraintList());");
				
				doFindAll.Append("\n\t\t}");

				// actual insertion of the code
				fileContent.Insert(lineIndex++, doFindAll.ToString());
				
				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}

		
		// create the findOne() methods
		private void CreateFindOneMethods(System.String inFileName,
			DataObjectData inDataObjectData)
		{
			// content of the file
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where to insert the method
			int lineIndex = FindLineInFile(inFileName, START_OF_FIND_METHODS);

			if(lineIndex>-1)
			{
				String dataType = null;
				String fieldValueName = null;

				string objectName = inDataObjectData.Name;
				
				string theSignatureString = " Find" + objectName + "(" +
						BuildPKFieldsParamListString(inDataObjectData, true);

				System.Text.StringBuilder doFindOne =
					new System.Text.StringBuilder(
					"\n\t\tpublic virtual " + objectName + theSignatureString + ") {\n");
					
				doFindOne.Append(
					"\n\t\t\t" + objectName + " the" + objectName + " = null;");
				
				doFindOne.Append(
					"\n\t\t\tSearchConstraintList theConstraints = " +
					"new SearchConstraintList();");
				
				foreach(FieldData theFieldData in inDataObjectData.Fields)
				{
					dataType = theFieldData.DataType;
					
					// add else if for other data types
					fieldValueName = "in" + 
						StringUtils.UpperFirstChar(theFieldData.FieldName);

					if(!dataType.Equals("DateTime"))
					{
						fieldValueName = "in" + 
							StringUtils.UpperFirstChar(theFieldData.FieldName);
					}
					
					if(theFieldData.IsPrimaryKeyField())
					{
						doFindOne.Append("\n\t\t\ttheConstraints.AddConstraint(\"" + theFieldData.FieldName +
							"\", " + fieldValueName + ", \"" + dataType+ "\");");
					}
				}
				
				doFindOne.Append(
					"\n\t\t\tDataObjectCollection theCollection = FactoryDataSource." +
					"FindDataObjectCollection(\"findOneSql\", " +
					"theConstraints);");

				doFindOne.Append(
					"\n\n\t\t\tif (theCollection.Count > 0)" +
					"\n\t\t\t{" +
					"\n\t\t\t\tthe" + objectName + " = ((" + objectName + ") theCollection.GetDataObjectAt(0));" +
					"\n\t\t\t}" +
					"\n\n\t\t\treturn the" + objectName + ";");
					
				// close method
				doFindOne.Append("\n\t\t}");
				

			    // actual insertion of the code
				fileContent.Insert(lineIndex++, doFindOne.ToString());

				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}

		// create the methods that are mapped to the generation xml definition tool
		private void  CreateColumnNameProperties(System.String inFileName,
			DataObjectData inDataObjectData)
		{
			// content of the file
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where to insert the method
			int lineIndex = FindLineInFile(inFileName, START_OF_SQL_COLUMN_NAMES);

			if(lineIndex>-1)
			{
				fileContent.Insert(lineIndex++, "\n");
				
				string theProperty = null;
				string theConfigKey = null;
				
				// content of the file
				foreach(FieldData theField in inDataObjectData.Fields)
				{
					theConfigKey = theField.SqlTableName.ToUpper() + "_" +
						theField.SqlColumnName.ToUpper() + "_COLUMN_NAME";
					theProperty = "<" + theConfigKey + ">" +
						theField.SqlTableName.ToUpper() + "_" +
						theField.SqlColumnName.ToUpper() + "</" + theConfigKey + ">";
						
					// actual insertion of the code
					fileContent.Insert(lineIndex, theProperty);
						
					// bump total lines
					generatedPropertiesFileLineCount++;
						
					// set to next line
					lineIndex++;
				}

				// do second-to-last blank line
				fileContent.Insert(lineIndex, "\n");


				FieldData theTimestampField = inDataObjectData.TimestampField;
				if(theTimestampField != null)
				{
					theProperty = "<TIMESTAMP_COLUMN_NAME>" +
						theTimestampField.SqlColumnName.ToUpper() +
						"</TIMESTAMP_COLUMN_NAME>";

					// actual insertion of the code
					fileContent.Insert(lineIndex, theProperty);
				}

				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}

		
		// create the methods that are mapped to the generation xml definition tool
		private void  CreatePersistanceTables(string inFileName,
			DataObjectData inDataObjectData)
		{
			// content of the file
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where to insert the method
			int lineIndex = FindLineInFile(inFileName, START_OF_SQL_PERSTENCE_STATEMENTS);

			if(lineIndex>-1)
			{

				string sqlTableName = null;

				System.Text.StringBuilder theProperty =
					new System.Text.StringBuilder("<persistenceTables>");
				
				int totalPTables = 0;
				int totalTables = inDataObjectData.TableCount;

				foreach(SqlTableMetaData theSqlTableMetaData in inDataObjectData.Tables)
				{
					sqlTableName = theSqlTableMetaData.TableName;
						
					// persists to this table
					if(theSqlTableMetaData.IsPersist())
					{
						theProperty.Append(sqlTableName.ToUpper());
						
						// totalPTables never grows, so a pipe follows every table; the last one is
						// trimmed off below.
						if(totalPTables < totalTables)
							theProperty.Append("|");
					}
				}

				// bind to the property
				string theStringProp = theProperty.ToString();

				theStringProp = StringUtils.TrimStringFromEnd(theStringProp, "|");
				
				// add the final insert tag
				theStringProp += "</persistenceTables>";


				// actual insertion of the code
				fileContent.Insert(lineIndex, theStringProp);

				generatedPropertiesFileLineCount++;

				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}

		
		// create the methods that are mapped to the generation xml definition tool
		private void  CreatePersistenceSQLStatements(System.String inFileName,
			DataObjectData inDataObjectData)
		{
			// content of the file
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where to insert the method
			int lineIndex = FindLineInFile(inFileName, START_OF_SQL_PERSTENCE_STATEMENTS);

			if(lineIndex>-1)
			{
				foreach(SqlTableMetaData theSqlTableMetaData in inDataObjectData.Tables)
				{
					// only add relevant to where this object persists
					if(theSqlTableMetaData.IsPersist())
					{						
						// emit the methods
						lineIndex =
							CreatePersistenceSQLStatementsForTable(inFileName, theSqlTableMetaData, lineIndex);

						// add 4 lines to the generated file
						generatedPropertiesFileLineCount += 4;
						
						// rebind to the files in case we altered them
						Files[inFileName] = fileContent;
					}
				}
			}
		}

		
		// for each table the dataobject persists to
		private int  CreatePersistenceSQLStatementsForTable(System.String inFileName,
			SqlTableMetaData inTable, int inLineIndex)
		{
			// content of the file
			ArrayList fileContent = (ArrayList)Files[inFileName];
			
			string tableName = inTable.TableName;

			// Each persisted table gets an XML element named after the table holding its four
			// statements.
			fileContent.Insert(inLineIndex++, "\n<" + tableName + ">");

			fileContent.Insert(inLineIndex++, "<!--\n" +
				"# Persistence Statements for Table: " + tableName+ " -->");
			
			// strings for building the text portions for the properties we are generating

			// existing pk
			System.Text.StringBuilder theExistingPKSQL =
				new System.Text.StringBuilder("\n" +
				"<!--\n" +
				"# REQUIRED for inserting and updating.\n" +
				"# IMPORTANT: The primary key columns in the where clause have to be in the\n" +
				"# same order as they are set to and read from in the DataObject's PrimaryKey class\n" +
				"# methods: GetFromResultSet(). -->\n" +
				"<existingPkSql>select * from " + tableName);

				// insert
			string theInsertComment = "\n" +
				"<!--\n" +
				"# REQUIRED for DataObject to support inserts.";
			
			// if this table has an identity column
			if(inTable.HasIdentityColumn)
			{
				theInsertComment += "\n# This table has a Sql Server identity column.\n# Note the sql for returning the identity column value at end of insert statement.";
			}
				
				theInsertComment += " -->";
			
			System.Text.StringBuilder theInsertSQL =
				new System.Text.StringBuilder(
				theInsertComment +
				"\n<insertSql>" +
				"insert into " + tableName + " (");
			System.Text.StringBuilder theInsertSQLCols =
				new System.Text.StringBuilder("");
			System.Text.StringBuilder theInsertSQLVals =
				new System.Text.StringBuilder(") values (");
			
			// update
			System.Text.StringBuilder theUpdateSQL =
				new System.Text.StringBuilder(
				"\n" +
				"<!--\n" +
				"# REQUIRED for DataObject to support updates. -->\n" +
				"<updateSql>" +
				"update " + tableName + " set ");
				
			System.Text.StringBuilder theUpdateSQLClause =
				new System.Text.StringBuilder(" where ");
				
			// delete
			System.Text.StringBuilder theDeleteSQL =
				new System.Text.StringBuilder(
				"\n" +
				"<!--\n" +
				"# REQUIRED for DataObject to support deletes. -->\n" +
				"<deleteSql>" +
				"delete from " + tableName);
				
			// vars used for in the loops
			string persistenceInsertColumnsSQL = null;
			string persistenceInsertValuesSQL = null;
			string persistenceExistingPkSQL = null;
			string persistenceDeleteSQL = null;
			string persistenceUpdateSQL = null;
			string persistenceSQLClause = null;
			string columnName = null;

			// count how many are included on the object per table
			// we have to do this are we need to make special compensations for
			// a missing nonpk on any given table
			int nonPkColumnCount = 0;
			
			// compose the sql
			foreach(SqlColumnMetaData theNonPkSqlColumnMetaData in inTable.NonPkColumns)
			{
				columnName = theNonPkSqlColumnMetaData.ColumnName;

				// update
				if(theNonPkSqlColumnMetaData.Field.IsPersistable)
				{
					theUpdateSQL.Append(columnName + " = ?, ");

					// insert
					theInsertSQLCols.Append(columnName + ", ");
					theInsertSQLVals.Append("?, ");
				}
				
				// Every non-key column counts, persistable or not, when deciding whether an update
				// statement is emitted.
				nonPkColumnCount++;
			}
			
			// clause on both update and delete
			foreach(SqlColumnMetaData theSqlColumnMetaData in inTable.PkColumns)
			{
				columnName = theSqlColumnMetaData.ColumnName;
				
				// update and delete
				theUpdateSQLClause.Append(columnName + " = ? and ");

				// if we arn't generating an identity column assignment, then add
				// it to the insert
				if(!theSqlColumnMetaData.Field.IsSqlServerIndentityField ||
					!theSqlColumnMetaData.Field.SqlTableName.Equals(inTable.TableName))
				{
					// insert
					theInsertSQLCols.Append(columnName + ", ");
					theInsertSQLVals.Append("?, ");		
				}
			}
			
			persistenceSQLClause = theUpdateSQLClause.ToString();// where cluase
			persistenceSQLClause = StringUtils.TrimStringFromEnd(
				persistenceSQLClause, " and ");// trim the last characters off

			// safety switch to avoid empty update as this may happen
			// when all columns are PK columns
			if(nonPkColumnCount>0)
			{
				persistenceUpdateSQL = theUpdateSQL.ToString();
				persistenceUpdateSQL = StringUtils.TrimStringFromEnd(persistenceUpdateSQL, ", ");
				persistenceUpdateSQL += persistenceSQLClause;
			}

			persistenceInsertColumnsSQL = theInsertSQLCols.ToString();
			persistenceInsertValuesSQL = theInsertSQLVals.ToString();
			persistenceDeleteSQL = theDeleteSQL.ToString();
			persistenceExistingPkSQL = theExistingPKSQL.ToString();

			persistenceInsertColumnsSQL =
					StringUtils.TrimStringFromEnd(persistenceInsertColumnsSQL, ", ");
			persistenceInsertValuesSQL =
					StringUtils.TrimStringFromEnd(persistenceInsertValuesSQL, ", ");

			persistenceDeleteSQL += persistenceSQLClause;

			// Existing PK SQL
			persistenceExistingPkSQL = persistenceExistingPkSQL + persistenceSQLClause + "</existingPkSql>";

			fileContent.Insert(inLineIndex++, persistenceExistingPkSQL);
			
			// Update SQL, none when every column is a key column
			if(persistenceUpdateSQL != null)
				fileContent.Insert(inLineIndex++, persistenceUpdateSQL + "</updateSql>");

			// Insert SQL
			string persistenceInsertSQL = theInsertSQL.ToString() + persistenceInsertColumnsSQL + persistenceInsertValuesSQL + ")";

			// if this table has an identity column then have the insert sql return that value
			if(inTable.HasIdentityColumn)
			{
				// Returns the new identity value on the same command so the data source can read
				// it.
				persistenceInsertSQL += ";select @@IDENTITY;";
			}

			persistenceInsertSQL += "</insertSql>";

			// actual insertion of the code
			fileContent.Insert(inLineIndex++, persistenceInsertSQL);

			// Delete SQL
			fileContent.Insert(inLineIndex++, persistenceDeleteSQL + "</deleteSql>");

			// close table
			fileContent.Insert(inLineIndex++, "\n</" + tableName + ">");
			
			// rebind to the files in case we altered them
			Files[inFileName] = fileContent;
			
			return inLineIndex;
		}
		
		
		// create the methods that are mapped to the generation xml definition tool
		private void  CreateSQLSafeUpdateStatement(System.String inFileName,
			DataObjectData inDataObjectData)
		{
			// content of the file
			ArrayList fileContent = (ArrayList)Files[inFileName];

			// where to insert the method
			int lineIndex = FindLineInFile(inFileName, START_OF_SQL_PERSTENCE_STATEMENTS);

			if(lineIndex>-1 && inDataObjectData.TimestampField != null)
			{
				System.Text.StringBuilder whereClause =
					new System.Text.StringBuilder(" where ");
					
				string columnName = null;

				SqlTableMetaData primaryTable = inDataObjectData.PrimaryTable;
				
				string primaryTableName = primaryTable.TableName;

				// this one is different
				System.Text.StringBuilder getUpdateTimestampClassName =
					new System.Text.StringBuilder(
					"\n <!--\n" +
					"# Set to true to use optimistic transaction safe updating. -->\n" +
					"<useSafeUpdate>true</useSafeUpdate>" +
					"\n\n" +
					"<!--\n" +
					"# The following is only required if the value for useSafeUpdate is \"true\" -->\n" +
					"<updateTimestampClassName>" +
					"com.telriren.modelframework.database.");

				System.Text.StringBuilder getUpdateTimestampSql =
					new System.Text.StringBuilder(
					"\n" +
					"<!--\n" +
					"# REQUIRED for safe optimistic transactions." +
					"\n#only if the key useSafeUpdate above is set to true." +
					"\n# IMPORTANT: The primary key columns in the where clause have to be in the" +
					"\n# same order as they are set to and read from in the DataObject's PrimaryKey class" +
					"\n# methods: GetFromResultSet() and SetInStatement(). -->" +
					"\n<updateTimestampSql>" +
					"select " + inDataObjectData.TimestampField.SqlColumnName + " from " + primaryTableName);

				// get timestamp update type
				string theTimestampType = inDataObjectData.TimestampDataType;

				// update timestampe update class name
				getUpdateTimestampClassName.Append(theTimestampType);

				// oracle can't have the "for update" in the sql where select timestamp statment
				if(theTimestampType.IndexOf("SQLServer") > -1)
					getUpdateTimestampSql.Append(SQLSERVER_ROW_LOCK_CLAUSE);

				// do second-to-last blank line
				fileContent.Insert(lineIndex++, "\n");

				// add the where clause
				string theFragment = null;
				int pkFields = 0;

				// where clause
				foreach(SqlColumnMetaData theSqlColumnMetaData in primaryTable.PkColumns)
				{
					columnName = theSqlColumnMetaData.ColumnName;
					
					whereClause.Append(columnName + " = ? and ");
					
					pkFields++;
				}
					
				// add where clause
				if(pkFields > 0)
				{
					theFragment = whereClause.ToString();
					theFragment = StringUtils.TrimStringFromEnd(theFragment, " and ");
					
					getUpdateTimestampSql.Append(theFragment);
					getUpdateTimestampSql.Append("</updateTimestampSql>");

					fileContent.Insert(lineIndex++, "<!--\n" +
						"# Safe Update Retrieve Timestamp Statement for Table: " +
						primaryTableName + " -->");
					fileContent.Insert(lineIndex++, getUpdateTimestampClassName.ToString() + "</updateTimestampClassName>");
					fileContent.Insert(lineIndex++, getUpdateTimestampSql.ToString());

					// actual insertion of the code - gen 3 lines of xml
					generatedPropertiesFileLineCount += 3;
				}
			

				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}
		
		
		// create the methods find get()
		private void  CreateFindMethodSQL(System.String inFileName,
			DataObjectData inDataObjectData)
		{
			// where to insert the method
			int lineIndex = FindLineInFile(inFileName, START_OF_SQL_QUERY_STATEMENTS);

			if(lineIndex>-1)
			{
				ArrayList fileContent = (ArrayList)Files[inFileName];

				string columnName = null;
				string tableName = null;
				string primaryTableName = null;

				string searchListSql = null;
				
				System.Text.StringBuilder searchList =
					new System.Text.StringBuilder("\n<selectList>\n");

				SqlTableMetaData primaryTable = inDataObjectData.PrimaryTable;
				primaryTableName = primaryTable.TableName;
				
				// A "~" table in the sheet makes the whole select distinct only when it is the
				// primary table.
				if(primaryTable.IsDistinct())
					searchList.Append(" distinct \n");

				// search list
				foreach(FieldData theFieldData in inDataObjectData.Fields)
				{
					tableName = theFieldData.SqlTableName;
					columnName = theFieldData.SqlColumnName;

					searchList.Append(tableName + "." + columnName + ",\n");
				}

				// add timestamp
				FieldData timestampField;
				if(inDataObjectData.TimestampField != null)
				{
					timestampField = inDataObjectData.TimestampField;
					tableName = timestampField.SqlTableName;
					columnName = timestampField.SqlColumnName;
					
					searchList.Append(tableName + "." + columnName + ",\n");
				}

				// complete search list
				searchListSql = searchList.ToString();
				searchListSql = StringUtils.TrimStringFromEnd(searchListSql,
					",\n");

				// content: from list
				string theFromBuffer = "\n<fromList>\n";

				int totalTables = inDataObjectData.TableCount;
				int tableCount = 0;

				// from list
				foreach(SqlTableMetaData theSqlTableMetaData in inDataObjectData.Tables)
				{
					theFromBuffer += theSqlTableMetaData.TableName;

					tableCount++;

					if(tableCount <totalTables)
						theFromBuffer += ", ";
				}

				// content: join list
				string theJoinBuffer = "\n<joinSql>\n" + BuildJoinClause(inDataObjectData);

				// content: find one by pk
				System.Text.StringBuilder theFindOneSQLWhereClause =
					new System.Text.StringBuilder("\n" +
					"<findOneSql>" +
					"\n\t<constraintFragment>");
					
				string findOneWhereClause = null;
				// find one where clause
				foreach(SqlColumnMetaData theSqlColumnMetaData in primaryTable.PkColumns)
				{
					columnName = theSqlColumnMetaData.ColumnName;

					theFindOneSQLWhereClause.Append(
						primaryTableName + "." + columnName + " = ? and ");
				}

				findOneWhereClause = theFindOneSQLWhereClause.ToString();
				findOneWhereClause =
					StringUtils.TrimStringFromEnd(findOneWhereClause, " and ");
					
				// add the magic comment
				fileContent.Insert(lineIndex++, "\n<findMethodSql>\n");

				fileContent.Insert(lineIndex++, "<!--\n" +
					"# Find Method Properties");
					
				fileContent.Insert(lineIndex++, "# ==================================");
					
				fileContent.Insert(lineIndex++, "# These properties are used for " +
					"generated or custom all find methods. -->");
					
			    // actual insertion of the code
				fileContent.Insert(lineIndex++, searchListSql + "\n</selectList>\n");
				fileContent.Insert(lineIndex++, theFromBuffer + "\n</fromList>\n");
				fileContent.Insert(lineIndex++, theJoinBuffer + "\n</joinSql>\n");

				fileContent.Insert(lineIndex++, "\n<!--\n" +
					"# This property is only used for the find " +
					"one (by primary key) method. -->");
					
				fileContent.Insert(lineIndex++,	findOneWhereClause + "</constraintFragment>\n</findOneSql>\n");
				
				fileContent.Insert(lineIndex++, "\n<!--\n" +
					"# This property is only used for the find " +
					"all method.");
					
				fileContent.Insert(lineIndex++, "# It is blank by default but can be overridden " +
					"in the custom config file. -->");
					
				fileContent.Insert(lineIndex++, "\n<findAllSql>\n" +
					"\t<constraintFragment></constraintFragment>\n" +
					"</findAllSql>");

				fileContent.Insert(lineIndex++, "\n</findMethodSql>\n");

				generatedPropertiesFileLineCount += 5;

				// rebind to the files in case we altered them
				Files[inFileName] = fileContent;
			}
		}

		
		// build join clause
		private string BuildJoinClause(DataObjectData inDataObjectData)
		{
			System.Text.StringBuilder theJoinBuffer =
				new System.Text.StringBuilder();
				
			string theJoin = "";
				
			string theFKColumn = "";
			string thePKColumn = "";
			string thePKTable = "";
			string joinType = null;

			foreach(SqlTableMetaData theSqlTableMetaData in inDataObjectData.Tables)
			{
				// sql where clause fk to pk joins

				foreach(SqlColumnMetaData theFkColumn in theSqlTableMetaData.FkColumns)
				{
					theFKColumn = theFkColumn.ColumnName;
					
					foreach(SqlColumnMetaData thePkColumn in theFkColumn.RelatedPkColumns)
					{
						thePKColumn = thePkColumn.ColumnName;
						
						SqlTableMetaData pkTable = thePkColumn.Table;
						thePKTable = pkTable.TableName;
							
						// if the parent table is outer joined then from has to
						// have the left join condition *=
						if(pkTable.IsOuterJoin())
							joinType = " *= ";
						else
							joinType = " = ";

						theJoinBuffer.Append(
							theSqlTableMetaData.TableName + "." + theFKColumn + joinType +
							thePKTable + "." + thePKColumn + " and " + "\n");							
					}
				}
			}

			theJoin = theJoinBuffer.ToString();
			// Drops the trailing " and " of the last join condition; with no foreign keys the join
			// text is empty.
			theJoin = StringUtils.TrimStringFromEnd(theJoin, " and \n");

			return theJoin;
		}
		
		
		// does file exist
		private bool FileExists(string inFilePath, string inNewFileName)
		{
			FileInfo fileHandle = new FileInfo(inFilePath + inNewFileName);
			
			bool doesFileExist = System.IO.File.Exists(fileHandle.FullName);
			
			return doesFileExist;
		}

		// load a template
		private void LoadFile(string inTemplateFileName,
			string inFilePath, string inNewFileName)
		{

			ArrayList fileContents = new ArrayList();
			
			// aquire the file
			FileInfo destinationFileHandle =
				new FileInfo(inFilePath + inNewFileName);
			
			// For an existing output file the file itself is reloaded, not the template, so
			// hand-written text outside the generated markers survives and only the marked regions
			// are cleared and rebuilt.
			bool hasOriginal = System.IO.File.Exists(destinationFileHandle.FullName);
			
			// if the destination file already exists, then read that one instead of the template
			if(!hasOriginal)
				destinationFileHandle = new FileInfo(
					TemplateAbsolutePath + inTemplateFileName);
		
			StreamReader infile = new StreamReader(destinationFileHandle.FullName);
			// A second reader is made over the same stream; closing the first one below closes the
			// shared stream for both.
			StreamReader inReader = new StreamReader(infile.BaseStream);

			string tempLine = null;
			
			while( (tempLine = inReader.ReadLine()) != null)
			{
				// content
				fileContents.Add(tempLine);
			}

			// add the file
			Files.Add(inNewFileName, fileContents);

			// shutdown the streams
			infile.Close();
			
			// remove any code so that it may be regenerated if dealing
			// with that type of file
			if(hasOriginal)
				DeleteLinesInFile(inNewFileName, START_OF_GENERATED_CODE,
					END_OF_GENERATED_CODE);
		}

		
		// can be halted as configureable later
		private void  DoMacroSubstitution(System.String inFileName, System.String inClassName,
			System.String inDataObjectName, System.String inSuperDataObjectName)
		{
			ArrayList fileContent = (ArrayList)Files[inFileName];
			
			ArrayList replacedLines = new ArrayList();
	
			bool nextLineIsHistory = false;
			string leadingSpace = null;

			// for each line of the file read in
			
			string originalLineRead = null;
			foreach(String tempLine in fileContent)
			{
				originalLineRead = tempLine;
				
				// the DataObject is the only Class that we bind to a super class
				if(inFileName.EndsWith(inDataObjectName + "ReGen.cs"))
				{
					// if a super class name was provided
					if(inSuperDataObjectName!=null)
						originalLineRead = originalLineRead.Replace("__SUPER_CLASS__",
							inSuperDataObjectName);
					// fallback to the DataObject if no name was generated
					else
						originalLineRead = originalLineRead.Replace("__SUPER_CLASS__",
							"DataObject");
				}
				// the DataObjectFactory is the only Class that we bind to a super class
				else if(inFileName.EndsWith(inDataObjectName + "FactoryReGen.cs"))
				{
					// if a super class name was provided
					if(inSuperDataObjectName!=null)
						originalLineRead = originalLineRead.Replace("__SUPER_CLASS__",
							inSuperDataObjectName + "Factory");
					// fallback to the DataObject if no name was generated
					else
						originalLineRead = originalLineRead.Replace("__SUPER_CLASS__",
							"DataObjectFactory");
				}
				// the DataObjectFactory is the only Class that we bind to a super class
				else if(inFileName.EndsWith(inDataObjectName + "DbDataSourceReGen.cs"))
				{
					// if a super class name was provided
					if(inSuperDataObjectName!=null)
						originalLineRead = originalLineRead.Replace("__SUPER_CLASS__",
							inSuperDataObjectName + "DbDataSource");
					// fallback to the DataObject if no name was generated
					else
						originalLineRead = originalLineRead.Replace("__SUPER_CLASS__",
							"DbDataSource");
				}

				// Works with the flag set on the previous line, so the "Generated" entry is added
				// to the line after the history marker, not to the marker line itself.
				if(nextLineIsHistory)
				{
					// Added before the replacements below, so its __DATE__, __TIME__ and __USER__
					// are filled in on the same pass.
					originalLineRead = originalLineRead + "\n" + leadingSpace +
						" __DATE__ __TIME__   __USER__  Generated";

					nextLineIsHistory = false;
				}

				// do explicit next line insertion
				if(tempLine.IndexOf(HISTORY_LINE_MARKER) > -1)
				{
					// Takes the first three characters of the history marker line as the indent; a
					// line shorter than three characters throws here.
					leadingSpace = tempLine.Substring(0, 3);
					
					nextLineIsHistory = true;
				}

				originalLineRead = originalLineRead.Replace("__DATE__", 
					DateTime.Now.ToString("MMMM dd, yyyy", CultureInfo.InvariantCulture));
				
				originalLineRead = originalLineRead.Replace("__TIME__", 
					DateTime.Now.ToString("hh:mm", CultureInfo.InvariantCulture));
				
				originalLineRead = originalLineRead.Replace("__MLF_VERSION__",
					MLF_VERSION);
				
				// These property lookups run for every line, so a missing key in the configuration
				// stops generation of the file.
				originalLineRead = originalLineRead.Replace("__APP_VERSION__",
					Properties.GetString("APP_VERSION"));
				
				originalLineRead = originalLineRead.Replace("__COPYRIGHT__",
					Properties.GetString("COPYRIGHT"));
				
				originalLineRead = originalLineRead.Replace("__COMPANY__",
					Properties.GetString("COMPANY"));
				
				originalLineRead = originalLineRead.Replace("__NAME__",
					inClassName);
				
				// Runs after "__NAME__" has been replaced; "__LOWER_NAME__" contains "__NAME__"
				// and would be partly consumed by that earlier replacement.
				originalLineRead = originalLineRead.Replace("__LOWER_NAME__",
					StringUtils.LowerFirstChar(inClassName));
				
				originalLineRead = originalLineRead.Replace("__USER__",
					"CODE_GENERATOR");
				
				originalLineRead = originalLineRead.Replace("__DATA_OBJECT_NAME__",
					inDataObjectName);
				
				originalLineRead = originalLineRead.Replace("__QUOTES__",
					"\"");
			    
				originalLineRead = originalLineRead.Replace("__PACKAGE__",
					TargetPackage);
				
			    // Runs after "__PACKAGE__" is replaced, and "__PACKAGE_AND_NAME__" contains
			    // "__PACKAGE__", so the earlier replacement reaches it first.
			    originalLineRead = originalLineRead.Replace("__PACKAGE_AND_NAME__",
					TargetPackage + "." + inDataObjectName);
				
				// add a verbatim substitute statement
				replacedLines.Add(originalLineRead);
			}

			// Replaces the stored list with a new one because the foreach above may not modify the
			// list it is iterating.
			Files[inFileName] = replacedLines;
		}

		
		// write file
		private void  WriteFile(System.String inPath, System.String inFileName)
		{
			FileInfo fileHandle = new FileInfo(inPath + inFileName);
			
			StreamWriter fileWriter = fileHandle.CreateText();

			ArrayList fileContent = (ArrayList)Files[inFileName];

			foreach(String theLine in fileContent)
			{
				fileWriter.WriteLine(theLine);
			}

			fileWriter.Close();
		}

		
		// make sure package directories are in place
		private void  CreatePackageDirectories()
		{
			FileInfo dirHandle = new FileInfo(CodeGenAbsolutePath);
			FileInfo dirFactoryHandle = new FileInfo(
						CodeGenAbsolutePath + FILE_DELIMITER + "factory");

			FileInfo dirFactoryWriteHandle = new FileInfo(
						CodeAbsolutePath + FILE_DELIMITER + "factory");

			FileInfo configDirHandle = new FileInfo(xmlConfigFilesAbsolutePath);
			FileInfo configRegenDirHandle = new FileInfo(xmlConfigFilesAbsolutePath + FILE_DELIMITER + "coderegen");
			
			
			if(!System.IO.File.Exists(dirHandle.FullName))
				System.IO.Directory.CreateDirectory(dirHandle.FullName);
			if(!System.IO.File.Exists(dirFactoryHandle.FullName))
				System.IO.Directory.CreateDirectory(dirFactoryHandle.FullName);
				
			if(!System.IO.File.Exists(dirFactoryWriteHandle.FullName))
				System.IO.Directory.CreateDirectory(dirFactoryWriteHandle.FullName);

			if(!System.IO.File.Exists(configDirHandle.FullName))
				System.IO.Directory.CreateDirectory(configDirHandle.FullName);
				
			if(!System.IO.File.Exists(configRegenDirHandle.FullName))
				System.IO.Directory.CreateDirectory(configRegenDirHandle.FullName);
		}
		
		// determine the line of content in the provided file content
		// that is the declartion of the accessor methods area
		private int  FindLineInFile(System.String inFileName, System.String inStringToMatch)
		{
			int lineIndex = -1;

			ArrayList fileContent = (ArrayList)Files[inFileName];

			int contentLineCount = 1;
			bool mark = false;
			bool genEndDelMarkFound = false;

			// for each line of the file read in
			foreach(String tempLine in fileContent)
			{
				// The match needs "Begin Generated " directly followed by the section name, e.g.
				// "Begin Generated Field Declarations"; only the first such line counts.
				if(!mark && tempLine.IndexOf(START_OF_GENERATED_CODE + inStringToMatch) > -1)
				{
					// The 1-based count of the marker line is the 0-based index of the line after
					// it, so inserting here puts content just below the begin marker.
					lineIndex = contentLineCount;
					
					mark = true;
				}
				else if(mark && tempLine.IndexOf(END_OF_GENERATED_CODE + inStringToMatch) > -1)
				{
					genEndDelMarkFound = true;
					break;
				}

				contentLineCount++;
			}

			// A begin marker with no matching end marker stops the whole run, so a damaged file is
			// never written back; a file with neither marker returns -1 and its section is
			// skipped.
			if(mark && !genEndDelMarkFound)
			{
				throw new System.SystemException("For File: " + inFileName + "\n" + "Error: " +
						"The generated code comment \"End Generated " + inStringToMatch +
						"\" could not be found.\nPlease repair " +
						"this error and regenerate.");
			}

			return lineIndex;
		}

		
		// delete the generated lines in the provided file content
		private void  DeleteLinesInFile(System.String inFileName, System.String inStartStringToMatch,
			System.String inEndStringToMatch)
		{
			ArrayList fileContent = (ArrayList)Files[inFileName];

			int contentLineCount = 1;
			int tabooLineCounter = 0;
			
			// Sized to the whole file, so it can hold every line index even if the entire file
			// sits between the begin and end markers.
			int[] tabooContentLines = new int[fileContent.Count];
			
			bool markStart = false;
			bool markEnd = false;
			
			// for each line of the file read in
			foreach(String tempLine in fileContent)
			{
				// A start marker is any line containing "Begin Generated ", so every generated
				// region in the file is found, whichever section name follows.
				if(!markStart && tempLine.IndexOf(inStartStringToMatch) > -1)
				{
					// Steps back one slot so the next stored index overwrites the last one
					// recorded before this start line.
					if(tabooLineCounter>0)
						tabooLineCounter--;
					
					markStart = true;
					markEnd = false;
				}
				else if(markStart && tempLine.IndexOf(inEndStringToMatch) > -1)
				{
					markStart = false;
					markEnd = true;
				}
				
				// The start marker line and every line after it up to, but not including, the end
				// marker line are recorded; the end line turns the flag off before this test.
				if(markStart && !markEnd)
				{
					// line of indicies
					tabooContentLines[tabooLineCounter] = contentLineCount;
					tabooLineCounter++;
				}

				contentLineCount++;
			}

			// Starts at counter minus two and walks downward so that earlier removals never shift
			// the positions still to be removed; the last recorded index is not removed.
			for(int i=tabooLineCounter-2; i>=0; i--)
			{
				fileContent.RemoveAt(tabooContentLines[i]);
			}

			Files[inFileName] = fileContent;
		}

		
		// return the line based upon a conversion based upon the design criteria
		private string ConvertByDataTypeString(FieldData inFieldData,
			string inValueString, string inConversionDirection)
		{
			string theConvertedString = null;
			string prepend = "";
			string append = "";
			string theDataType = inFieldData.DataType;

			if(inValueString == null)
				inValueString = "";
				
			// if a [util date timestamp] timestamp field is here, then convert it to an
			// sql with tz format string
			if(theDataType.Equals("DateTime"))
			{
				// convert the two value directional keywords into their conversion class argument matched words
				if(inConversionDirection == TO)
					inConversionDirection = "toUtil";
				else if(inConversionDirection == FROM)
					inConversionDirection = "toSQL";
					
				prepend = "DateUtils." + inConversionDirection + "DateTime(";
				append = ")";
			}
			// if a boolean field is here, then convert it to a string value
			else if(theDataType.Equals("MLFStringBoolean"))
			{
				// This changes the field's type for good, so later checks on this field see
				// "string".
				inFieldData.DataType = "string";
				prepend = "AGBoolean." + inConversionDirection + "Boolean(";
				append = ")";
			}
			
			theConvertedString = prepend + inValueString + append;
			
			return theConvertedString;
		}

		// convert a primitive datatype to object wrapper as the execute query only takes
		// object values and this means boolean has to be wrapped in boolean, etc
		private string InstantiateForPrimitiveString(FieldData inFieldData,
			string inValueString)
		{
			string translatedValue = null;
			string newPrepend = "";
			string newAppend = "";
			
			string theDataType = inFieldData.DataType;
			
			if(inValueString == null)
				inValueString = "";
			
			if(theDataType.Equals("bool"))
			{
				newPrepend = newPrepend + "new Boolean(";
				newAppend = newAppend + ")";
			}
			else if(theDataType.ToUpper().Equals("double".ToUpper()))
			{
				newPrepend = "new Double(";
				newAppend = ")";
			}
			else if(theDataType.ToUpper().Equals("float".ToUpper()))
			{
				newPrepend = "new Float(";
				newAppend = ")";
			}
			else if(theDataType.ToUpper().Equals("int".ToUpper()))
			{
				newPrepend = "new Integer(";
				newAppend = ")";
			}
			else if(theDataType.ToUpper().Equals("long".ToUpper()))
			{
				newPrepend = "new Long(";
				newAppend = ")";
			}
			else if(theDataType.ToUpper().Equals("char".ToUpper()))
			{
				newPrepend = "new Character(";
				newAppend = ")";
			}
			else if(theDataType.ToUpper().Equals("byte".ToUpper()))
			{
				newPrepend = "new Byte(";
				newAppend = ")";
			}
			else if(theDataType.ToUpper().Equals("short".ToUpper()))
			{
				newPrepend = "new Short(";
				newAppend = ")";
			}

			translatedValue = newPrepend + inValueString + newAppend;
			return translatedValue;
		}

		// in the form type in
		private string BuildPKFieldsParamListString(
			DataObjectData inDataObjectData,
			bool inWithDataTypes)
		{
			string paramListString = "";

			foreach(FieldData theFieldData in inDataObjectData.Fields)
			{
				if(theFieldData.IsPrimaryKeyField())
				{
					// includs the data types
					if(inWithDataTypes)
						paramListString = paramListString + theFieldData.DataType + " in" +
							StringUtils.UpperFirstChar(theFieldData.FieldName) + ", ";
					// just uses the reference names for passing up to super
					else
						paramListString = paramListString + " in" +
							StringUtils.UpperFirstChar(theFieldData.FieldName) + ", ";
				}
			}

			paramListString =
					StringUtils.TrimStringFromEnd(paramListString, ", ");
			return paramListString;
		}

		// with the param list string the reference uses no datatypes. This should be
		// changed so that the getter class accepts a field instance object, returns on that
		// and then this method is no longer necessary
		private string BuildPKGetterParamListString(DataObjectData inDataObjectData)
		{
			string paramListString = "";

			foreach(FieldData theFieldData in inDataObjectData.Fields)
			{
				if(theFieldData.IsPrimaryKeyField())
				{
					paramListString = paramListString +
						StringUtils.UpperFirstChar(theFieldData.FieldName) + ", ";
				}
			}

			paramListString =
					StringUtils.TrimStringFromEnd(paramListString, ", ");
			return paramListString;
		}

		// refine the sql data definitions into SqlTableMetaData and
		// SqlColumnMetaData objects
		private void  SetSqlData()
		{
			char[] pipeChar = new char[]{'|'};
			
			foreach(DataObjectData theDataObjectData in this.DataObjectData)
			{
				bool isPk = false;
				bool hasPk = false;
				string lastPkTableName = null;
				string fieldPkTableName = null;

				
				
				// pk table check
				foreach(FieldData theFieldData in theDataObjectData.Fields)
				{
					isPk = theFieldData.IsPrimaryKeyField();

					if(isPk)
					{
						hasPk = true;

						// Only the first table of a primary key field counts as the primary table;
						// any pipe-joined tables after it are ignored here.
						String[] thePkTables = theFieldData.SqlTableData.Split(pipeChar);
					
						fieldPkTableName = thePkTables[0];
						
						// Table names are compared without case, so "Orders" and "ORDERS" count as
						// the same primary table.
						if(lastPkTableName != null &&
							!fieldPkTableName.ToUpper().Equals(lastPkTableName.ToUpper()))
						{
							ThrowError(theDataObjectData, theFieldData, "\nDataObject: " +
								theDataObjectData.Name + "\nField: " +
								theFieldData.FieldName + "\nTable: " + fieldPkTableName +
								"\nError:" +
								"\nTable " + lastPkTableName +  " has already been defined as" +
								" the primary table." +
								"\nFor each DataObject, each field marked as a primary key field" +
								" must have the same table." +
								"\nIt is refered to as the primary table for the DataObject." +
								"\nAdditionally, the primary table must be the first table" +
								" listed for fields marked as foreign key fields.");
						}

						lastPkTableName = fieldPkTableName;
					}
				}// end for each database column on the primary key field
				
				// if no pk table is set up then error
				if(!hasPk)
				{
					ThrowError(theDataObjectData, null, "Must have at least one field " +
						"defined as a primary key field.");
				}

				// each table name
				String[] theTables = null;
				String[] theColumns = null;
				int theTablesLength;
				int theColumnsLength;

				// foreach field
				foreach(FieldData theFieldData in theDataObjectData.Fields)
				{
					theTables = theFieldData.SqlTableData.Split(pipeChar);
					theColumns = theFieldData.SqlColumnData.Split(pipeChar);

					theTablesLength = theTables.Length;
					theColumnsLength = theColumns.Length;
					
					// Pipes in the table or column column mean a join chain, e.g.
					// "ORDERS|CUSTOMERS" with "CUST_ID|ID", and are allowed only on foreign key
					// fields.
					if(theTablesLength>1 ||
						theColumnsLength>1)
					{
						if(!theFieldData.IsForeignKeyField())
						{
							ThrowError(theDataObjectData, theFieldData, "A field with more " +
								"than one table and column must be marked " +
								"as a foreign key field.");
						}
					}
						
					if(theTablesLength != theColumnsLength)
					{
						string theMessage= null;
						
						if(theFieldData.IsForeignKeyField())
						{
							theMessage = "This field has " + theTablesLength +
								" tables and " + theColumnsLength + 
								" columns specified.\nThere must be one column name for each " +
								"table name for this foreign key field.";
						}
						else
						{
							// Split always yields at least one element, so these two branches
							// never set a message; a non-key field whose counts differ is reported
							// with an empty message.
							if(theTablesLength == 0)
								theMessage = "\nHas no tables specified.";

							if(theColumnsLength == 0)
								theMessage = "\nHas no columns specified.";
						}

						ThrowError(theDataObjectData, theFieldData, theMessage);
					}
					
					string theTableName = null;
					string theColumnName = null;

					SqlTableMetaData currentSqlTableMetaData = null;
					SqlColumnMetaData thisColumn = null;
					SqlColumnMetaData theFkParentColumn = null;
					
					bool hasOuterJoinTableDecl = false;// allow FK != null
					bool hasDistinctTableDecl = false;// allow DISTINCT per table
					
					int tablePosition = 0;

					for(int i=0; i<theTables.Length; i++)
					{
						// table name
						theTableName = theTables[i];
						// column name
						theColumnName = theColumns[i];

						// Counts the tables of this field, 1 being the first: the column the field
						// itself maps to; later entries are the related key columns further up the
						// chain.
						tablePosition++;

						// A "+" prefix marks an outer-joined table and "~" a distinct table; the
						// marker is cut off before the name is looked up, so only one prefix is
						// recognised.
						hasOuterJoinTableDecl = theTableName.StartsWith("+");
						hasDistinctTableDecl = theTableName.StartsWith("~");
						
						if(hasOuterJoinTableDecl || hasDistinctTableDecl)
						{
							theTableName = theTableName.Substring(1);
						}
						
						// add on the table if it has not yet been seen
						currentSqlTableMetaData = theDataObjectData.GetTable(theTableName);

						// set the primary flag
						if(theTableName.ToUpper().Equals(
							fieldPkTableName.ToUpper()))
						{
							currentSqlTableMetaData.Primary = true;
						}
						
						// sql server outer joins statement assignment
						if(hasOuterJoinTableDecl)
							currentSqlTableMetaData.OuterJoin = true;
							
						
						// sql server distinct search qualifier
						if(hasDistinctTableDecl)
							currentSqlTableMetaData.Distinct = true;
						
						// do the field is fk
						if(theFieldData.IsForeignKeyField())
						{
							// if this is the immediate parent column for the table we are on
							// then we are noting the properties about the sql object to c#
							// data member relationship for the immediate parent table
							if(tablePosition == 1)
							{
								theFieldData.SqlTableName = theTableName;
								theFieldData.SqlColumnName = theColumnName;
							}
						}
						else
						{
							theFieldData.SqlTableName = theTableName;
							theFieldData.SqlColumnName = theColumnName;
						}
						
						// determine if this field maps to an sql server identity column
						if(theFieldData.IsSqlServerIndentityField &&
							theFieldData.SqlTableName.Equals(currentSqlTableMetaData.TableName))
						{
							currentSqlTableMetaData.HasIdentityColumn = true;
						}

						// create a column meta data wrapper for our sql table
						// column
						thisColumn =
							new SqlColumnMetaData(theFieldData, currentSqlTableMetaData, theColumnName);
						
						// has the table been marked for persistance by a prior column
						if(theFieldData.IsPersistable && !theFieldData.IsForeignKeyField())
							currentSqlTableMetaData.Persist = true;
						
						// fk ?= null
						if(theFieldData.IsForeignKeyField())
						{
							// parent columns are the immediate value mapped columns
							if(tablePosition == 1)
							{
								currentSqlTableMetaData.AddFkColumn(thisColumn);
								theFkParentColumn = thisColumn;
							}
							else
							{
								// theFkParentColumn was set when i was 0 in this same field's
								// loop, so the first entry always sets it before later entries use
								// it.
								theFkParentColumn.AddRelatedPkColumn(thisColumn);
							
								currentSqlTableMetaData.AddPkColumn(thisColumn);
							}
						}
							
						if(tablePosition == 1)
						{
							// each pk is also the fk to another tables pk if
							// has multiple dependent columns
							if(theFieldData.IsPrimaryKeyField())
								currentSqlTableMetaData.AddPkColumn(thisColumn);
						}

						// each non pk is, well, a pk to some other table if
						// it is a foreign key field
						if(!theFieldData.IsPrimaryKeyField() &&
							!theFieldData.IsForeignKeyField())
							currentSqlTableMetaData.AddNonPkColumn(thisColumn);
						
						// A foreign key field on the primary table that is not a primary key is
						// also counted as a non-key column of that table, so it is written by
						// insert and update.
						if(currentSqlTableMetaData.Primary &&
							theFieldData.IsForeignKeyField() &&
							!theFieldData.IsPrimaryKeyField())
							currentSqlTableMetaData.AddNonPkColumn(thisColumn);
							
					}// end for each column name
				}// end for each field
			}// end for data objects
		}

		private void  ThrowError(
			DataObjectData inDataObjectData,
			FieldData inFieldData,
			string inMessage)
		{
			// Always throws; callers rely on this to abort parsing at the first metadata error.
			string theErrorBuffer =
				"";
				
			if(inDataObjectData != null)
			{
				theErrorBuffer += "\nDataObject: " +
					inDataObjectData.Name;
			}

			if(inFieldData != null)
			{
				theErrorBuffer += "\nField: " +
					inFieldData.FieldName +
					"\nTable: " + inFieldData.SqlTableData +
					"\nColumn: " + inFieldData.SqlColumnData;
			}

			theErrorBuffer += "\nError:" +
				"\n" + inMessage;
				
			throw new System.SystemException(theErrorBuffer);
		}
		
		// useThese to match data types to the classNames of the individual Column metadata
		public bool IsPrimitive(string inDataType)
		{
			bool isPrimitive = false;

			if(inDataType.Equals("bool"))
				isPrimitive = true;
			else if(inDataType.Equals("double"))
				isPrimitive = true;
			else if(inDataType.Equals("float"))
				isPrimitive = true;
			else if(inDataType.Equals("int"))
				isPrimitive = true;
			else if(inDataType.Equals("long"))
				isPrimitive = true;
			else if(inDataType.Equals("decimal"))
				isPrimitive = true;
			else if(inDataType.Equals("char"))
				isPrimitive = true;
			else if(inDataType.Equals("byte"))
				isPrimitive = true;
			else if(inDataType.Equals("short"))
				isPrimitive = true;
			
			return isPrimitive;
		}

		
		// translate to an OleDbType value based upon the field type in the code generation data file
		// allows for changing the data types in the master table script as well which is generally overriden
		// for the ported products
		public string ConvertToOleDbType(string inDataType)
		{
			string oleType = null;
			switch(inDataType)
			{
			    // Types not listed fall back to Variant; the mapping is by exact, case-sensitive
			    // name.
			    case "bool":
			        oleType = "System.Data.OleDb.OleDbType.Boolean";
			        break;
			    case "double":
			        oleType = "System.Data.OleDb.OleDbType.Double";
			        break;
			    case "float":
			        oleType = "System.Data.OleDb.OleDbType.Numeric";
			        break;
			    case "int":
			        oleType = "System.Data.OleDb.OleDbType.Integer";
			        break;
			    case "long":
			        oleType = "System.Data.OleDb.OleDbType.BigInt";
			        break;
			    case "char":
			        oleType = "System.Data.OleDb.OleDbType.Char";
			        break;
			    case "byte":
			        oleType = "System.Data.OleDb.OleDbType.UnsignedTinyInt";
			        break;
			    case "short":
			        oleType = "System.Data.OleDb.OleDbType.SmallInt";
			        break;
			    case "DateTime":
			        oleType = "System.Data.OleDb.OleDbType.DBDate";
			        break;
			    case "string":
			        oleType = "System.Data.OleDb.OleDbType.VarChar";
			        break;
			    case "MLFStringBoolean":
			        oleType = "System.Data.OleDb.OleDbType.VarChar";
			        break;
			    default:
			    	oleType = "System.Data.OleDb.OleDbType.Variant";
			    	break;
			}
			
			return oleType;
		}
	}
}
