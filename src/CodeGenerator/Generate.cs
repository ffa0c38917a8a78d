/*
 * Reads SQL Server table, view and column metadata from INFORMATION_SCHEMA and turns it into C#
 * source text for a layered data-access project. The generated text covers DTOs, FluentValidation
 * validators, Dao and Bll classes, generic and per-table repositories, a Dapper stored-procedure
 * caller and a unit of work. Data moves in one direction: GetAllTablesAndViews lists the tables,
 * FieldDefinitions reads the columns of one table, and the generator methods turn that column list
 * into a string, which ClassFile writes to disk. The only shared state is the static Config, which
 * supplies the connection, database name, namespaces, name suffixes and nullable flag. The
 * generated files refer to each other by names built from those same Config values, so a Dao or
 * Bll file compiles only beside the Validator and Dto files made with the same settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using Humanizer;

namespace CodeGenerator
{
    /// <summary>
    /// All methods are static and keep no fields. Each call reads Config when it runs, so changing
    /// Config between calls changes the names, namespaces and connection that later calls use. Text
    /// builders only return strings. Only ClassFile touches the disk, and only the three metadata
    /// readers query the database.
    /// </summary>
    public static class Generate
    {
        /// <summary>
        /// Returns every table and view in the database named by Config.Database, on the server of
        /// Config.Connection. The caller picks entries from this list and passes them one at a time
        /// to FieldDefinitions and the generators. Each call builds a new list, sorted by schema
        /// and then by name.
        /// </summary>
        public static List<TableViewDefinition> GetAllTablesAndViews()
        {
            // The database name goes inside square brackets, and any ']' in it is doubled, so a
            // name such as ab]c becomes [ab]]c] and still reads as one identifier. IsTable is
            // worked out in SQL: 1 when TABLE_TYPE is 'BASE TABLE' and 0 otherwise, which in
            // INFORMATION_SCHEMA.TABLES means a view. The two excluded names are SQL Server's
            // diagram support tables.
            string query = "SELECT TABLE_CATALOG [CatalogName],\r\n" +
                "\t\t\t\t\t\t  TABLE_SCHEMA [SchemaName],\r\n" +
                "\t\t\t\t\t\t  TABLE_NAME   [TableViewName],\r\n" +
                "\t\t\t\t\t\t  CASE TABLE_TYPE  WHEN 'BASE TABLE' THEN 1 ELSE 0 END [IsTable]\r\n" +
                "\t\t\t\t\tFROM [" + Config.Database?.Replace("]", "]]") + "].INFORMATION_SCHEMA.TABLES \r\n" +
                "\t\t\t\t\tWHERE TABLE_NAME Not In ('dtproperties','sysdiagrams')";

            // Filled in the order the server returns rows; sorting happens only at the return.
            List<TableViewDefinition> tables = new List<TableViewDefinition>();
            using SqlConnection connection = new SqlConnection(Config.Connection);
            // A newly constructed connection is always Closed, so this test always passes here and
            // Open runs. The using declarations dispose the reader first and then the connection
            // when the method returns, because using declarations are disposed in reverse order.
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }

            using SqlDataReader reader = new SqlCommand(query, connection).ExecuteReader();
            // Each row becomes one TableViewDefinition. Values are read by the aliases given in
            // the query, so if an alias is renamed there, the reader's name indexer throws
            // IndexOutOfRangeException here.
            while (reader.Read())
            {
                tables.Add(new TableViewDefinition
                {
                    CatalogName = reader["CatalogName"].ToString(),
                    SchemaName = reader["SchemaName"].ToString(),
                    TableViewName = reader["TableViewName"].ToString(),
                    IsTable = Convert.ToInt32(reader["IsTable"])
                });
            }

            // OrderBy and ThenBy use the default string comparer. For example, dbo.Customer sorts
            // before dbo.Order, and both sort before sales.Customer, whatever order the server
            // sent them in.
            return tables.OrderBy(table => table.SchemaName).ThenBy(table => table.TableViewName).ToList();
        }

        /// <summary>
        /// Writes one generated source string into directoryPath. The file name is prefix, then the
        /// table or view name, then suffix, then .cs; for prefix I, name Customer and suffix
        /// Repository the file is ICustomerRepository.cs. If a file with that name already exists,
        /// it is replaced rather than appended to.
        /// </summary>
        public static void ClassFile(string codeToGenerate, TableViewDefinition tableOrView, string directoryPath, string prefix, string suffix)
        {
            // Either prefix or suffix may be empty. String concatenation treats null as empty, so
            // a null prefix with name Customer and suffix Dto gives CustomerDto.
            string className = prefix + tableOrView.TableViewName + suffix;
            string filePath = Path.Combine(directoryPath, className + ".cs");

            // Directory.CreateDirectory also creates any missing parent folders, so a nested
            // output path works on the first run. The Exists test only skips that call when the
            // folder is already there.
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            // A StreamWriter opened with just a path replaces any existing file and writes UTF-8.
            // Both Close and the end of the using block release the file; the second release does
            // nothing.
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                writer.Write(codeToGenerate);
                writer.Close();
            }
        }

        /// <summary>
        /// Returns the columns of one table or view as SchemaDefinition items, each holding the
        /// column name, the IS_NULLABLE text, the SQL type name and a primary-key marker. The
        /// generators use this list as it is, so its order becomes the order of properties and
        /// assignments in the generated code. The query has no ORDER BY, so that order is whatever
        /// the server returns.
        /// </summary>
        public static List<SchemaDefinition> FieldDefinitions(TableViewDefinition tableViewDefinition)
        {
            // Stays empty when no column matches, for example for a name that does not exist. The
            // generators then write classes with no properties and no key members.
            List<SchemaDefinition> columns = new List<SchemaDefinition>();
            // The LEFT JOIN keeps every column of the table and fills in the key column name only
            // for columns that belong to a PRIMARY KEY constraint. KeyType is therefore 'PRIMARY
            // KEY' for key columns and '' for the rest. Unlike the table query, this one names no
            // database, so it reads INFORMATION_SCHEMA of the connection's current database, and
            // the catalog filter must match that database.
            string query = "SELECT c.COLUMN_NAME AS ColumnName, \r\n" +
                "\t\t\t\tc.ORDINAL_POSITION AS Position,\r\n" +
                "\t\t\t\tc.IS_NULLABLE AS IsNullable,\r\n" +
                "\t\t\t\tc.DATA_TYPE AS DataType, \r\n" +
                "\t\t\t\tc.COLUMN_DEFAULT AS ColumnDefault, \r\n" +
                "\t\t\t\tc.CHARACTER_MAXIMUM_LENGTH AS CharacterMaximumLength,\r\n" +
                "\t\t\t\tc.NUMERIC_PRECISION AS NumericPrecision, \r\n" +
                "\t\t\t\tCASE \r\n" +
                "\t\t\t\t\tWHEN pk.COLUMN_NAME IS NOT NULL \r\n" +
                "\t\t\t\t\tTHEN 'PRIMARY KEY' \r\n" +
                "\t\t\t\t\tELSE '' \r\n" +
                "\t\t\t\t\tEND AS KeyType\r\n" +
                "\t\t\tFROM INFORMATION_SCHEMA.COLUMNS c\r\n" +
                "\t\t\tLEFT JOIN (\r\n" +
                "\t\t\t\tSELECT ku.TABLE_CATALOG, \r\n" +
                "\t\t\t\t\tku.TABLE_SCHEMA, \r\n" +
                "\t\t\t\t\tku.TABLE_NAME, \r\n" +
                "\t\t\t\t\tku.COLUMN_NAME\r\n" +
                "\t\t\t\tFROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS AS tc\r\n" +
                "\t\t\t\tINNER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE AS ku\r\n" +
                "\t\t\t\t\tON tc.CONSTRAINT_TYPE = 'PRIMARY KEY'\r\n" +
                "\t\t\t\t\tAND tc.CONSTRAINT_NAME = ku.CONSTRAINT_NAME\r\n" +
                "\t\t\t\t) pk\r\n" +
                "\t\t\tON  c.TABLE_CATALOG = pk.TABLE_CATALOG\r\n" +
                "\t\t\t\tAND c.TABLE_SCHEMA = pk.TABLE_SCHEMA\r\n" +
                "\t\t\t\tAND c.TABLE_NAME = pk.TABLE_NAME\r\n" +
                "\t\t\t\tAND c.COLUMN_NAME = pk.COLUMN_NAME\r\n" +
                "\t\t\tWHERE  c.TABLE_CATALOG = @CatalogName \r\n" +
                "\t\t\t\tAND c.TABLE_SCHEMA = @SchemaName\r\n" +
                "\t\t\t\tAND c.TABLE_NAME= @TableViewName\r\n" +
                "                AND c.TABLE_NAME Not In ('dtproperties','sysdiagrams')";

            using SqlConnection connection = new SqlConnection(Config.Connection);
            // A new connection is built for every call, so this method opens one connection per
            // table and closes it on return.
            if (connection.State == ConnectionState.Closed)
            {
                // The connection is opened before the command is built, because ExecuteReader
                // needs an open connection.
                connection.Open();
            }

            // The three names are sent as parameters rather than pasted into the SQL text, so
            // quotes or brackets in a schema or table name cannot change the statement.
            SqlCommand command = new SqlCommand(query, connection);
            // A null name is sent as an empty string instead of null. A null parameter value would
            // leave the parameter unsupplied when the command runs.
            command.Parameters.AddWithValue("@CatalogName", tableViewDefinition.CatalogName ?? string.Empty);
            command.Parameters.AddWithValue("@SchemaName", tableViewDefinition.SchemaName ?? string.Empty);
            command.Parameters.AddWithValue("@TableViewName", tableViewDefinition.TableViewName ?? string.Empty);

            using SqlDataReader reader = command.ExecuteReader();
            // Each row becomes one SchemaDefinition. IsNullable keeps the server's text, YES or
            // NO, which PropertyType compares against.
            while (reader.Read())
            {
                // For ordinary columns KeyType is stored as null rather than '', so every later
                // check only has to compare with 'PRIMARY KEY'. ToString is called twice on the
                // same field, once for the test and once for the value.
                columns.Add(new SchemaDefinition
                {
                    ColumnName = reader["ColumnName"].ToString(),
                    IsNullable = reader["IsNullable"].ToString(),
                    DataType = reader["DataType"].ToString(),
                    KeyType = string.IsNullOrEmpty(reader["KeyType"].ToString()) ? null : reader["KeyType"].ToString()
                });
            }

            // The reader and then the connection are disposed after this return.
            return columns;
        }

        /// <summary>
        /// Runs the same query, row mapping and schema-then-name sort as GetAllTablesAndViews, and
        /// is used by IUnitOfWork and UnitOfWork. Each call opens its own connection, so generating
        /// both the interface and the class queries the server twice.
        /// </summary>
        private static List<TableViewDefinition> TablesAndViews()
        {
            // This is the same SQL as the public method apart from whitespace. If the exclusion
            // list or the IsTable rule changes in one query and not the other, the unit-of-work
            // files will list a different set of tables than GetAllTablesAndViews returns.
            string query = "SELECT TABLE_CATALOG [CatalogName],\r\n" +
                "\t\t\t\t\t\t  TABLE_SCHEMA [SchemaName],\r\n" +
                "\t\t\t\t\t\t  TABLE_NAME   [TableViewName],\r\n" +
                "\t\t\t\t\t\t  CASE TABLE_TYPE  WHEN 'BASE TABLE' THEN 1 ELSE 0 END [IsTable]\r\n" +
                "\t\t\t\t\tFROM [" + Config.Database?.Replace("]", "]]") + "].INFORMATION_SCHEMA.TABLES \r\n" +
                "                    WHERE TABLE_NAME Not In ('dtproperties','sysdiagrams')";

            List<TableViewDefinition> tables = new List<TableViewDefinition>();
            using SqlConnection connection = new SqlConnection(Config.Connection);
            // As in GetAllTablesAndViews, a newly constructed connection is always Closed here, so
            // Open always runs.
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }

            using SqlDataReader reader = new SqlCommand(query, connection).ExecuteReader();
            // Each row becomes a TableViewDefinition. IsTable is filled in, but the unit-of-work
            // generators read only TableViewName, so views get repository properties and
            // constructor parameters as well.
            while (reader.Read())
            {
                tables.Add(new TableViewDefinition
                {
                    CatalogName = reader["CatalogName"].ToString(),
                    SchemaName = reader["SchemaName"].ToString(),
                    TableViewName = reader["TableViewName"].ToString(),
                    IsTable = Convert.ToInt32(reader["IsTable"])
                });
            }

            // The same sort as the public method, so the interface and the class list their
            // members in the same order.
            return tables.OrderBy(table => table.SchemaName).ThenBy(table => table.TableViewName).ToList();
        }

        /// <summary>
        /// Turns a column's SQL Server type name into the C# type text used for DTO properties and
        /// key parameters. A '?' suffix is added for types outside the string group when
        /// IS_NULLABLE is YES: a nullable int gives int?, and a NOT NULL int gives int. String-like
        /// types never get the suffix, so a nullable nvarchar is plain string.
        /// </summary>
        private static string PropertyType(SchemaDefinition sd)
        {
            // Compares with the exact text YES, which is what INFORMATION_SCHEMA.COLUMNS stores.
            // Any other value, null included, counts as not nullable.
            string nullable = sd.IsNullable == "YES" ? "?" : string.Empty;
            string typeName;

            // Matches the exact lowercase name returned by DATA_TYPE. String comparison in a
            // switch is case-sensitive, so a name in another case falls through to the default
            // branch.
            switch (sd.DataType)
            {
                // Character, text and xml types all become string, and the nullable suffix is
                // never added to them.
                case "char":
                case "nchar":
                case "ntext":
                case "nvarchar":
                case "text":
                case "varchar":
                case "xml":
                    typeName = "string";
                    break;
                // Integer widths follow SQL Server sizes: int becomes int, bigint becomes long,
                // smallint becomes short and tinyint becomes byte, each with '?' when the column
                // is nullable.
                case "int":
                    typeName = "int" + nullable;
                    break;
                case "bigint":
                    typeName = "long" + nullable;
                    break;
                // SQL float is double precision by default, so it maps to double. The real case
                // further down maps to Single, the 32-bit type.
                case "float":
                    typeName = "double" + nullable;
                    break;
                case "smallint":
                    typeName = "short" + nullable;
                    break;
                case "tinyint":
                    typeName = "byte" + nullable;
                    break;
                // Binary and row-version types become byte[]. A nullable column gives byte[]?,
                // which is a nullable-reference annotation and has meaning only where nullable
                // context is enabled.
                case "binary":
                case "filestream":
                case "image":
                case "rowversion":
                case "timestamp":
                case "varbinary":
                    typeName = "byte[]" + nullable;
                    break;
                // bit holds 0 or 1 and maps to bool, or bool? when nullable.
                case "bit":
                    typeName = "bool" + nullable;
                    break;
                // All four date and date-time types share DateTime. In the next cases, time maps
                // to TimeSpan and datetimeoffset keeps its offset as DateTimeOffset.
                case "date":
                case "datetime":
                case "datetime2":
                case "smalldatetime":
                    typeName = "DateTime" + nullable;
                    break;
                case "time":
                    typeName = "TimeSpan" + nullable;
                    break;
                case "datetimeoffset":
                    typeName = "DateTimeOffset" + nullable;
                    break;
                // Exact numeric and money types all become decimal. The precision and scale are
                // not carried into the type text.
                case "decimal":
                case "money":
                case "numeric":
                case "smallmoney":
                    typeName = "decimal" + nullable;
                    break;
                // Spatial and hierarchy types are written with full Microsoft.SqlServer.Types
                // names, so the generated project needs that assembly referenced for these DTO
                // properties to compile.
                case "geography":
                    typeName = "Microsoft.SqlServer.Types.SqlGeography" + nullable;
                    break;
                case "geometry":
                    typeName = "Microsoft.SqlServer.Types.SqlGeometry" + nullable;
                    break;
                case "hierarchyid":
                    typeName = "Microsoft.SqlServer.Types.SqlHierarchyId" + nullable;
                    break;
                case "real":
                    typeName = "Single" + nullable;
                    break;
                // sql_variant becomes object, and a nullable sql_variant becomes object?.
                case "sql_variant":
                    typeName = "object" + nullable;
                    break;
                // uniqueidentifier becomes Guid, or Guid? when nullable.
                case "uniqueidentifier":
                    typeName = "Guid" + nullable;
                    break;
                default:
                    // Any other type name, such as a user-defined alias type, is written out
                    // unchanged with no nullable suffix. A null type name becomes an empty string.
                    typeName = sd.DataType ?? "";
                    break;
            }

            return typeName;
        }

        /// <summary>
        /// Returns the tail of one FluentValidation rule for a column. Every string starts with ')'
        /// because Validator writes the opening 'RuleFor(x =&gt; x.Column' and appends this text.
        /// The tail closes that call, chains the checks and ends the statement with ';'.
        /// </summary>
        private static string ValidatorRule(SchemaDefinition schemaDefinition)
        {
            // Shared tail for every type that has no numeric or boolean rule of its own, including
            // the default branch.
            const string notNullOrEmpty = ").NotNull().NotEmpty().WithMessage(\"field cannot be null or empty\");";
            string rule;

            switch (schemaDefinition.DataType)
            {
                // For an int column Age, the finished line reads RuleFor(x =>
                // x.Age).GreaterThanOrEqualTo(0) followed by the message, so the check rejects
                // negative values. The same tail is used for bigint and float.
                case "int":
                case "bigint":
                case "float":
                    rule = ").GreaterThanOrEqualTo(0).WithMessage(\"field cannot be null or empty\");";
                    break;
                // tinyint uses (byte)0 so that the comparison value has the byte type of the
                // property. A plain 0 literal would be an int.
                case "tinyint":
                    rule = ").GreaterThanOrEqualTo((byte)0).WithMessage(\"field cannot be null or empty\");";
                    break;
                // The Must predicate returns true for both values of a bool.
                case "bit":
                    rule = ").Must(x => x == false || x == true).WithMessage(\"field must be true or false\");";
                    break;
                // Every type in this group, including numeric ones such as smallint and decimal,
                // gets NotNull and NotEmpty instead of a range check.
                case "char":
                case "nchar":
                case "ntext":
                case "nvarchar":
                case "text":
                case "varchar":
                case "xml":
                case "smallint":
                case "binary":
                case "filestream":
                case "image":
                case "rowversion":
                case "timestamp":
                case "varbinary":
                case "date":
                case "datetime":
                case "datetime2":
                case "smalldatetime":
                case "time":
                case "datetimeoffset":
                case "decimal":
                case "money":
                case "numeric":
                case "smallmoney":
                case "geography":
                case "geometry":
                case "hierarchyid":
                case "real":
                case "sql_variant":
                case "uniqueidentifier":
                    rule = notNullOrEmpty;
                    break;
                default:
                    // An unlisted type, e.g. a user-defined type, gets the same check.
                    rule = notNullOrEmpty;
                    break;
            }

            // Always one of the strings above; no branch leaves rule unset.
            return rule;
        }

        /// <summary>
        /// Builds the source of a FluentValidation validator for one entity. The class name is the
        /// table or view name plus Config.Validator, and the namespace is
        /// ProjectNamespace.Validator. Its constructor holds one RuleFor line for each column that
        /// is neither a primary-key column nor a timestamp column. The Dao output creates this
        /// class by name inside Insert, so both must be generated with the same Config.
        /// </summary>
        public static string Validator(List<SchemaDefinition> schemaDefinitions, TableViewDefinition tableViewDefinition)
        {
            StringBuilder sb = new StringBuilder();
            string name = tableViewDefinition.TableViewName;

            if (!Config.Nullable)
            {
                // The "\n" plus AppendLine gives the directive followed by a blank line. The
                // directive is written only when Config.Nullable is false, which switches off
                // nullable checking for the generated file alone.
                sb.AppendLine("#nullable disable\n");
            }

            sb.AppendLine("using FluentValidation;");
            // The AbstractValidator type argument resolves through the scaffolded namespace, so an
            // entity class with the same name as the table or view must exist there.
            sb.AppendLine($"using {Config.ScaffoldNamespace};");
            sb.AppendLine("");
            sb.AppendLine($"namespace {Config.ProjectNamespace}.{Config.Validator}");
            sb.AppendLine("{");
            // Declared partial, so another part of the class can add members beside the generated
            // constructor.
            sb.AppendLine($"\tpublic partial class {name}{Config.Validator}: AbstractValidator<{name}>");
            sb.AppendLine("\t{");
            sb.AppendLine($"\t\tpublic {name}{Config.Validator}()");
            sb.AppendLine("\t\t{");

            // Columns are handled in the order FieldDefinitions returned them, so rules run in
            // that order.
            foreach (SchemaDefinition column in schemaDefinitions)
            {
                // The rule text is fetched for every column, including the ones skipped just
                // below.
                string rule = ValidatorRule(column);
                // Key columns are left out, and so are timestamp columns, whose values SQL Server
                // sets itself on every write. A table whose only columns are keys gets an empty
                // constructor.
                if (column.KeyType != "PRIMARY KEY" && column.DataType != "timestamp")
                {
                    sb.AppendLine($"\t\t\tRuleFor(x => x.{column.ColumnName}{rule}");
                }
            }

            sb.AppendLine("\t\t}");
            sb.AppendLine("\t}");
            sb.AppendLine("}");
            return sb.ToString();
        }

        /// <summary>
        /// The primary-key columns with the parameter that carries each: "id" for a single-column
        /// key, the camel-cased column name for each column of a composite key.
        /// </summary>
        private static List<(SchemaDefinition Column, string Parameter)> Keys(List<SchemaDefinition> schemaDefinitions)
        {
            // Keeps the order of the column list, so a composite key's parameters appear in the
            // order FieldDefinitions returned the key columns. An empty result means no key, and
            // the Bll and Dao builders test exactly that.
            List<SchemaDefinition> keys = schemaDefinitions.Where(column => column.KeyType == "PRIMARY KEY").ToList();
            // keys.Count is read for each element, so the naming depends on the whole key. OrderId
            // alone gives id, while OrderId together with LineNumber gives orderId and lineNumber.
            return keys.Select(column => (column, keys.Count == 1 ? "id" : column.ColumnName.Camelize())).ToList();
        }

        // e.g. "int id", or "int orderId, int lineNumber"
        private static string KeyParameters(List<SchemaDefinition> schemaDefinitions) =>
            string.Join(", ", Keys(schemaDefinitions).Select(key => $"{PropertyType(key.Column)} {key.Parameter}"));

        /// <summary>
        /// Lists only the parameter names, in the same order as KeyParameters, for example id or
        /// orderId, lineNumber. A generated call made with this text therefore matches a signature
        /// made with KeyParameters.
        /// </summary>
        private static string KeyArguments(List<SchemaDefinition> schemaDefinitions) =>
            string.Join(", ", Keys(schemaDefinitions).Select(key => key.Parameter));

        // Compares each key column of "rows" with the key parameters, or with the same property of
        // the entity parameter when one is named.
        private static string KeyMatch(List<SchemaDefinition> schemaDefinitions, string? entity) =>
            string.Join(" && ", Keys(schemaDefinitions).Select(key =>
                $"rows.{key.Column.ColumnName} == {(entity == null ? key.Parameter : entity + "." + key.Column.ColumnName)}"));

        /// <summary>
        /// Writes a method body that runs one statement inside try and rethrows any exception with
        /// throw;, which keeps the original stack trace. The caller writes the signature line first
        /// and passes a statement that already includes its indentation. The last brace written
        /// here closes the method.
        /// </summary>
        private static void AppendRethrowBlock(StringBuilder sb, string statement)
        {
            sb.AppendLine("    \t{");
            sb.AppendLine("        \ttry");
            sb.AppendLine("        \t{");
            sb.AppendLine(statement);
            sb.AppendLine("        \t}");
            sb.AppendLine("        \tcatch (Exception)");
            sb.AppendLine("        \t{");
            sb.AppendLine("            \tthrow;");
            sb.AppendLine("        \t}");
            sb.AppendLine("    \t}");
        }

        /// <summary>
        /// Builds a static business-layer class for one table or view. Each member creates a new
        /// Dao object and forwards to the Dao method of the same name. Insert, Select and the Dto
        /// search are always written; key-based members are written only when the column list has
        /// at least one primary-key column. Each call creates a Dao, and each Dao gets its own data
        /// context, so two Bll calls share no tracked entities.
        /// </summary>
        public static string Bll(List<SchemaDefinition> schemaDefinitions, TableViewDefinition tableViewDefinition)
        {
            StringBuilder sb = new StringBuilder();
            string name = tableViewDefinition.TableViewName;
            // For table Customer with Config.Dao set to Dao this is CustomerDao, the name Dao()
            // gives the class it generates.
            string dao = $"{name}{Config.Dao}";
            // Keys is called here only for its count; the member builders call it again to get the
            // names.
            bool hasKey = Keys(schemaDefinitions).Count > 0;

            if (!Config.Nullable)
            {
                sb.AppendLine("#nullable disable\n");
            }

            // The JsonPatch using line is written even for a table with no key, where UpdatePatch
            // is left out.
            sb.AppendLine("using Microsoft.AspNetCore.JsonPatch;");
            sb.AppendLine($"using {Config.ProjectNamespace}.{Config.Dao};");
            sb.AppendLine($"using {Config.ProjectNamespace}.{Config.Dto};");
            sb.AppendLine($"using {Config.ScaffoldNamespace};");
            sb.AppendLine("");
            sb.AppendLine($"namespace {Config.ProjectNamespace}.{Config.Bll}");
            sb.AppendLine("{");
            sb.AppendLine("");
            // static, so callers use the members through the class name without creating an
            // instance.
            sb.AppendLine($"\tpublic static class {name}{Config.Bll}");
            sb.AppendLine("\t{");

            // Select always exists; it returns every row through the Dao.
            sb.AppendLine($"    \tpublic static List<{name}> Select()");
            AppendRethrowBlock(sb, $"            \treturn new {dao}().Select();");
            sb.AppendLine("");

            // A table or view without a primary key gets no key-based members.
            if (hasKey)
            {
                // One SelectId signature takes every primary-key column. The key's C# type comes from
                // PropertyType, so a single int key gives "SelectId(int id)".
                sb.AppendLine($"    \tpublic static {name} SelectId({KeyParameters(schemaDefinitions)})");
                // This body is written out line by line rather than through AppendRethrowBlock,
                // but it produces the same try-and-rethrow shape.
                sb.AppendLine("    \t{");
                sb.AppendLine("        \ttry");
                sb.AppendLine("        \t{");
                // The body returns through the Dao's SelectId with the same key values.
                sb.AppendLine($"            \treturn new {dao}().SelectId({KeyArguments(schemaDefinitions)});");
                // Closes the try block written above; the catch below rethrows unchanged.
                sb.AppendLine("        \t}");
                sb.AppendLine("        \tcatch (Exception)");
                sb.AppendLine("        \t{");
                sb.AppendLine("            \tthrow;");
                sb.AppendLine("        \t}");
                sb.AppendLine("    \t}");
                sb.AppendLine("");
            }

            // Insert is written for every table, keyed or not, because adding a row does not need
            // to find an existing one.
            sb.AppendLine($"    \tpublic static {name} Insert({name} data)");
            AppendRethrowBlock(sb, $"            \treturn new {dao}().Insert(data);");
            sb.AppendLine("");

            // This second hasKey block holds every remaining member that has to find an existing
            // row: Update, UpdatePatch and Delete.
            if (hasKey)
            {
                // Update takes a whole entity; the Dao finds the stored row through that entity's
                // key properties.
                sb.AppendLine($"    \tpublic static {name} Update({name} data)");
                AppendRethrowBlock(sb, $"            \treturn new {dao}().Update(data);");
                sb.AppendLine("");

                // UpdatePatch takes its key parameters in the same way as SelectId.
                sb.AppendLine($"    \tpublic static {name} UpdatePatch({KeyParameters(schemaDefinitions)}, JsonPatchDocument patchDoc)");
                // The patch call passes the key and patchDoc straight through to the Dao method of the
                // same name.
                AppendRethrowBlock(sb, $"            \treturn new {dao}().UpdatePatch({KeyArguments(schemaDefinitions)}, patchDoc);");
                sb.AppendLine("");

                // Delete returns nothing, so the forwarded statement has no return keyword.
                sb.AppendLine($"    \tpublic static void Delete({name} data)");
                AppendRethrowBlock(sb, $"            \tnew {dao}().Delete(data);");
                sb.AppendLine("");
            }

            // The Dto search is always written. It names both the DTO class and the Search class
            // that Dto() generates, so the Bll compiles only beside that output.
            sb.AppendLine($"    \tpublic static List<{name}{Config.Dto}> Select{Config.Dto}(Search{name}{Config.Dto} search)");
            AppendRethrowBlock(sb, $"            \treturn new {dao}().Select{Config.Dto}(search);");

            sb.AppendLine("\t}");
            sb.AppendLine("}");
            // The class and namespace braces are closed just above this return, so the string is a
            // complete source file.
            return sb.ToString();
        }

        /// <summary>
        /// Closes a try block opened by the caller and then the method around it. The generated
        /// catch throws a new Exception that carries only the caught message. Callers of the Dao
        /// therefore see the type Exception with no inner exception, whatever the data layer
        /// raised.
        /// </summary>
        private static void AppendWrapBlockEnd(StringBuilder sb)
        {
            sb.AppendLine("        \t}");
            sb.AppendLine("        \tcatch (Exception ex)");
            sb.AppendLine("        \t{");
            sb.AppendLine("            \tthrow new Exception(ex.Message);");
            sb.AppendLine("        \t}");
            sb.AppendLine("    \t}");
        }

        /// <summary>
        /// Builds the data-access class for one table or view: a BaseDAO subclass that reads and
        /// writes through db.{setName} on the inherited context. Insert, Select and SelectDto are
        /// always written. Update, UpdatePatch, SelectId and Delete are written only when a key
        /// exists, the same test Bll uses, so every generated Bll call has a target. The code names
        /// the Validator and Dto classes, so those outputs must be in the same project.
        /// </summary>
        public static string Dao(List<SchemaDefinition> schemaDefinitions, TableViewDefinition tableViewDefinition)
        {
            StringBuilder sb = new StringBuilder();
            string name = tableViewDefinition.TableViewName;
            // Camelize lowercases the first letter, so Customer becomes customer. This is the
            // parameter name for Insert, Update and Delete and the entity prefix inside KeyMatch.
            string parameterName = name.Camelize();
            // Pluralize(true) tells Humanizer the input is already singular, so Customer becomes
            // Customers. The generated code reads db.Customers, so the scaffolded context needs a
            // set with exactly that name.
            string setName = name.Pluralize(true);
            bool hasKey = Keys(schemaDefinitions).Count > 0;

            if (!Config.Nullable)
            {
                sb.AppendLine("#nullable disable\n");
            }

            sb.AppendLine($"using {Config.ScaffoldNamespace};");
            sb.AppendLine($"using {Config.ProjectNamespace}.{Config.Dto};");
            sb.AppendLine($"using {Config.ProjectNamespace}.{Config.Validator};");
            sb.AppendLine("using FluentValidation.Results;");
            sb.AppendLine("using Microsoft.AspNetCore.JsonPatch;");
            sb.AppendLine("");
            sb.AppendLine($"namespace {Config.ProjectNamespace}.{Config.Dao}");
            sb.AppendLine("{");
            // internal, so only code in the same assembly, such as the generated Bll classes, can
            // create it.
            sb.AppendLine($"\tinternal class {name}{Config.Dao} : BaseDAO");
            sb.AppendLine("\t{");
            // base() runs the BaseDAO constructor, which creates the context before any member of
            // this class runs.
            sb.AppendLine($"\t    public {name}{Config.Dao}() : base()");
            sb.AppendLine("    \t{");
            sb.AppendLine("    \t}");
            sb.AppendLine("");

            // Insert
            sb.AppendLine($"    \tpublic {name} Insert({name} {parameterName})");
            // Insert validates the argument first, then copies it into a new entity and saves it.
            sb.AppendLine("    \t{");
            sb.AppendLine("        \ttry");
            sb.AppendLine("        \t{");
            // This is the class Validator() generates, found by the same name plus
            // Config.Validator pattern.
            sb.AppendLine($"            \t{name}{Config.Validator} validator = new();");
            sb.AppendLine($"            \tValidationResult validationResult = validator.Validate({parameterName});");
            sb.AppendLine("");
            // The throw is inside the foreach, so the exception carries the first failure's
            // message. It then goes through the wrapping catch below, which rethrows that message
            // as a new Exception.
            sb.AppendLine("            \tif (validationResult.IsValid == false)");
            sb.AppendLine("            \t{");
            sb.AppendLine("                \tforeach (ValidationFailure validationFailure in validationResult.Errors)");
            sb.AppendLine("                \t{");
            sb.AppendLine("                    \tthrow new Exception(validationFailure.ErrorMessage);");
            sb.AppendLine("                \t}");
            sb.AppendLine("            \t}");
            sb.AppendLine("");
            // A new entity is built from the argument rather than adding the argument itself.
            // Every column, key columns included, is copied, so a key value set by the caller is
            // sent to the database.
            sb.AppendLine($"            \t{name} data = new()");
            sb.AppendLine("            \t{");
            foreach (SchemaDefinition column in schemaDefinitions)
            {
                sb.AppendLine($"                \t{column.ColumnName} = {parameterName}.{column.ColumnName},");
            }
            sb.AppendLine("            \t};");
            sb.AppendLine("");
            // Add stages the row and SaveChanges writes it. Values the database generates, such as
            // identity keys, are filled into data by SaveChanges, which is why data is returned
            // rather than the argument.
            sb.AppendLine($"            \tdb.{setName}.Add(data);");
            sb.AppendLine("            \tdb.SaveChanges();");
            sb.AppendLine("");
            sb.AppendLine("            \treturn data;");
            AppendWrapBlockEnd(sb);
            sb.AppendLine("");

            // A table or view without a primary key gets no key-based members.
            if (hasKey)
            {
                // Update
                sb.AppendLine($"    \tpublic {name} Update({name} {parameterName})");
                // Update copies the argument's values onto the stored row found by its key.
                sb.AppendLine("    \t{");
                sb.AppendLine("        \ttry");
                sb.AppendLine("        \t{");
                // The row is found by the primary-key columns. SingleOrDefault returns null when no
                // row matches, and throws when more than one does.
                sb.AppendLine($"            \tvar data = db.{setName}.SingleOrDefault(rows => {KeyMatch(schemaDefinitions, parameterName)});");
                sb.AppendLine("");
                // When no row matches, nothing is saved and null is returned rather than an
                // exception thrown.
                sb.AppendLine("            \tif (data != null)");
                sb.AppendLine("            \t{");
                // Every column, keys included, is copied onto the tracked entity. SaveChanges then
                // writes only the properties whose values actually changed.
                foreach (SchemaDefinition column in schemaDefinitions)
                {
                    sb.AppendLine($"            \t\tdata.{column.ColumnName} = {parameterName}.{column.ColumnName};");
                }
                sb.AppendLine("");
                sb.AppendLine("                \tdb.SaveChanges();");
                sb.AppendLine("            \t}");
                sb.AppendLine("");
                sb.AppendLine("            \treturn data;");
                AppendWrapBlockEnd(sb);
                sb.AppendLine("");

                // UpdatePatch
                sb.AppendLine($"    \tpublic {name} UpdatePatch({KeyParameters(schemaDefinitions)}, JsonPatchDocument patchDoc)");
                // ApplyTo changes the tracked entity in place, so the SaveChanges that follows
                // stores the patched values. A missing row returns null, as Update does.
                sb.AppendLine("    \t{");
                sb.AppendLine("        \ttry");
                sb.AppendLine("        \t{");
                // The patched row is looked up by the key arguments, not by a property of an entity.
                sb.AppendLine($"            \tvar data = db.{setName}.SingleOrDefault(rows => {KeyMatch(schemaDefinitions, null)});");
                sb.AppendLine("");
                sb.AppendLine("            \tif (data != null)");
                sb.AppendLine("            \t{");
                sb.AppendLine("                \tpatchDoc.ApplyTo(data);");
                sb.AppendLine("");
                sb.AppendLine("                \tdb.SaveChanges();");
                sb.AppendLine("            \t}");
                sb.AppendLine("");
                sb.AppendLine("            \treturn data;");
                AppendWrapBlockEnd(sb);
                sb.AppendLine("");
            }

            // Select
            sb.AppendLine($"    \tpublic List<{name}> Select()");
            // The query expression selects every row of the set with no filter; ToList runs it and
            // loads the whole table.
            sb.AppendLine("    \t{");
            sb.AppendLine("        \ttry");
            sb.AppendLine("        \t{");
            sb.AppendLine($"            \tvar data = from rows in db.{setName} select rows;");
            sb.AppendLine("");
            sb.AppendLine("            \treturn data.ToList();");
            AppendWrapBlockEnd(sb);
            sb.AppendLine("");

            // The second key-only group, SelectId and Delete, comes after Select in the generated
            // class.
            if (hasKey)
            {
                // SelectId
                sb.AppendLine($"    \tpublic {name} SelectId({KeyParameters(schemaDefinitions)})");
                // Uses Where with FirstOrDefault rather than SingleOrDefault, so it returns null
                // when nothing matches and does not throw when more than one row matches.
                sb.AppendLine("    \t{");
                sb.AppendLine("        \ttry");
                sb.AppendLine("        \t{");
                sb.AppendLine($"            \tvar data = db.{setName}.Where(rows => {KeyMatch(schemaDefinitions, null)}).FirstOrDefault();");
                sb.AppendLine("");
                sb.AppendLine("            \treturn data;");
                AppendWrapBlockEnd(sb);
                sb.AppendLine("");

                // Delete
                sb.AppendLine($"    \tpublic void Delete({name} {parameterName})");
                // Finds the tracked row from the key properties of the entity passed in; Remove
                // marks it deleted and SaveChanges issues the delete. Only the key values of the
                // argument are used.
                sb.AppendLine("    \t{");
                sb.AppendLine("        \ttry");
                sb.AppendLine("        \t{");
                sb.AppendLine($"            \tvar data = db.{setName}.SingleOrDefault(rows => {KeyMatch(schemaDefinitions, parameterName)});");
                sb.AppendLine("");
                sb.AppendLine($"            \tdb.{setName}.Remove(data);");
                sb.AppendLine("            \tdb.SaveChanges();");
                AppendWrapBlockEnd(sb);
                sb.AppendLine("");
            }

            // SelectDto
            sb.AppendLine($"    \tpublic List<{name}{Config.Dto}> Select{Config.Dto}(Search{name}{Config.Dto} search)");
            // Unlike the other Dao members this one has no try block, so exceptions reach the
            // caller exactly as raised. The where clause is written only as commented samples, so
            // the query as generated ignores the search argument and returns every row.
            sb.AppendLine("    \t{");
            sb.AppendLine("");
            sb.AppendLine($"        \tvar data = (from d in db.{setName}");
            sb.AppendLine("                   \t// where ...");
            sb.AppendLine("                   \t// && (search.Id == null || d.Id == search.Id) ");
            sb.AppendLine("                   \t// && (search.Name == null || d.Name == search.Name) ");
            sb.AppendLine("                   \t// && (search.IsBlock == null || d.IsBlock == search.IsBlock) ");
            sb.AppendLine("                   \t//");
            sb.AppendLine($"                   \t// add other filter search from Search{setName}{Config.Dto} here");
            sb.AppendLine("                   \t//");
            sb.AppendLine("                   \tselect new {");
            // The anonymous projection lists every column; these are the names item.Column reads
            // in the copy loop below.
            foreach (SchemaDefinition column in schemaDefinitions)
            {
                sb.AppendLine($"                \t\t\td.{column.ColumnName},");
            }
            sb.AppendLine("                    \t}).ToList();");
            sb.AppendLine("");
            // An empty result returns null rather than an empty list, so callers of the generated
            // method have to test for null.
            sb.AppendLine("        \tif(data.Any())");
            sb.AppendLine("        \t{");

            // Names of local variables inside the generated method; Camelize makes them start with
            // a lowercase letter.
            string listName = (setName + Config.Dto).Pluralize(true).Camelize();
            string itemName = (setName + Config.Dto).Camelize();

            sb.AppendLine($"            \tList<{name}{Config.Dto}> {listName} = new();");
            sb.AppendLine("            \tforeach(var item in data)");
            sb.AppendLine("            \t{");
            sb.AppendLine($"                \t{name}{Config.Dto} {itemName} = new();");
            // Each DTO property is copied from the projected item under the same column name.
            // Dto() names the properties from the same column list, so these assignments always
            // match the DTO.
            foreach (SchemaDefinition column in schemaDefinitions)
            {
                sb.AppendLine($"                \t{itemName}.{column.ColumnName} = item.{column.ColumnName};");
            }
            sb.AppendLine($"                \t// add other field from {setName}{Config.Dto} here");
            sb.AppendLine("                \t//");
            sb.AppendLine("");
            sb.AppendLine($"                \t{listName}.Add({itemName});");
            sb.AppendLine("            \t}");
            sb.AppendLine($"            \treturn {listName};");
            sb.AppendLine("        \t}");
            sb.AppendLine("        \treturn null;");
            sb.AppendLine("    \t}");
            sb.AppendLine("\t}");
            sb.AppendLine("}");
            return sb.ToString();
        }

        /// <summary>
        /// Builds two classes: a DTO with one auto-property per column, in FieldDefinitions order,
        /// and a Search class that holds only commented sample fields. Both names carry Config.Dto,
        /// and Dao and Bll refer to both, so those files compile only beside this one.
        /// </summary>
        public static string Dto(List<SchemaDefinition> schemaDefinitions, TableViewDefinition tableViewDefinition)
        {
            StringBuilder sb = new StringBuilder();
            // When AddVirtualPropertyGetterSetter is on, each property is declared virtual and a
            // subclass can override it. Otherwise the modifier is empty and one space is left
            // between public and the type.
            string virtualModifier = Config.AddVirtualPropertyGetterSetter ? "virtual " : string.Empty;

            if (!Config.Nullable)
            {
                sb.AppendLine("#nullable disable\n");
            }

            sb.AppendLine($"namespace {Config.ProjectNamespace}.{Config.Dto}");
            sb.AppendLine("{");
            sb.AppendLine($"\tpublic class {tableViewDefinition.TableViewName}{Config.Dto}");
            sb.AppendLine("\t{");
            foreach (SchemaDefinition column in schemaDefinitions)
            {
                string typeName = PropertyType(column);
                // Each column becomes an auto-property whose type comes from PropertyType, e.g. a
                // nullable int column gives "int?".
                sb.AppendLine($"\t\tpublic {virtualModifier}{typeName} {column.ColumnName} {{ get; set; }}");
            }
            sb.AppendLine("\t}");
            sb.AppendLine("");
            // Declared with no members. The generated SelectDto only takes it as a parameter, so
            // fields added here have an effect only once the commented where lines there are
            // filled in.
            sb.AppendLine($"\tpublic class Search{tableViewDefinition.TableViewName}{Config.Dto}");
            sb.AppendLine("\t{");
            sb.AppendLine("\t    //");
            sb.AppendLine("\t    // insert field for search here");
            sb.AppendLine("\t    //");
            sb.AppendLine("\t    // public int? Id = null;");
            sb.AppendLine("\t    // public string Name = null;");
            sb.AppendLine("\t    // public bit? IsBlock = null;");
            sb.AppendLine("\t}");
            sb.AppendLine("}");
            return sb.ToString();
        }

        /// <summary>
        /// Builds the BaseDAO base class. Its constructor creates the scaffolded data context with
        /// new and keeps it in the protected db field. Every Dao subclass therefore owns a fresh
        /// context, which requires the context class to have a public parameterless constructor.
        /// </summary>
        public static string BaseDao()
        {
            StringBuilder sb = new StringBuilder();

            if (!Config.Nullable)
            {
                sb.AppendLine("#nullable disable\n");
            }

            sb.AppendLine($"using {Config.ScaffoldNamespace};");
            sb.AppendLine("");
            sb.AppendLine($"namespace {Config.ProjectNamespace}.{Config.Dao}");
            sb.AppendLine("{");
            sb.AppendLine("\tinternal class BaseDAO");
            sb.AppendLine("\t{");
            // protected, so every generated Dao reaches its sets through db.
            sb.AppendLine($"    \tprotected {Config.ScaffoldDataContextName} db;");
            sb.AppendLine("");
            sb.AppendLine("    \tpublic BaseDAO()");
            sb.AppendLine("    \t{");
            sb.AppendLine($"        \tdb = new {Config.ScaffoldDataContextName}();");
            sb.AppendLine("    \t}");
            sb.AppendLine("\t}");
            sb.AppendLine("}");
            return sb.ToString();
        }

        /// <summary>
        /// Builds the generic repository interface. Apart from the nullable directive and the two
        /// namespace lines, the text is fixed. Members that work by id take an int, and T must
        /// implement IBaseEntity, the marker interface generated by IBaseEntity().
        /// </summary>
        public static string IRepository()
        {
            StringBuilder sb = new StringBuilder();

            if (!Config.Nullable)
            {
                sb.AppendLine("#nullable disable\n");
            }

            sb.AppendLine("using System.Linq.Expressions;");
            sb.AppendLine($"using {Config.ScaffoldNamespace};");
            sb.AppendLine("");
            sb.AppendLine($"namespace {Config.ProjectNamespace}.{Config.IRepository}");
            // One AppendLine writes the rest of the file; the literal opens and closes the
            // namespace braces itself.
            sb.AppendLine(
                "{\r\n" +
                "    public interface IGenericRepository { }\r\n" +
                "\r\n" +
                "    public partial interface IGenericRepository<T> : IGenericRepository where T : IBaseEntity\r\n" +
                "    {\r\n" +
                "        #region asynchronous methods\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Gets the entity by id\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type to return</typeparam>\r\n" +
                "        /// <param name=\"id\"></param>\r\n" +
                "        /// <param name=\"cancellationToken\"></param>\r\n" +
                "        /// <returns><typeparamref name=\"T\"/></returns>\r\n" +
                "        Task<T> GetAsync(int id, CancellationToken cancellationToken = default);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Gets all entities as IEnumerable of <typeparamref name=\"T\"/>\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type to return</typeparam>\r\n" +
                "        /// <param name=\"filter\">Filters a sequence of values based on a predicate.</param>\r\n" +
                "        /// <param name=\"orderBy\">Sorts the elements of a sequence in ascending order according to a key.</param>\r\n" +
                "        /// <param name=\"cancellationToken\"></param>\r\n" +
                "        /// <param name=\"includeProperties\">Specifies related entities to include in the query results. The navigation property \r\n" +
                "        /// to be included is specified starting with the type of entity being queried (<typeparamref name=\"T\"/>)</param>\r\n" +
                "        /// <returns>IEnumerable of <typeparamref name=\"T\"/></returns>\r\n" +
                "        Task<IEnumerable<T>> GetAllAsync(Expression<Func<T, bool>> filter = null, bool noTracking = true, Expression<Func<T, object>> orderBy = null, CancellationToken cancellationToken = default, params Expression<Func<T, object>>[] includeProperties);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Gets all entities as IEnumerable of <typeparamref name=\"T\"/>\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type to return</typeparam>\r\n" +
                "        /// <param name=\"filter\">Filters a sequence of values based on a predicate.</param>\r\n" +
                "        /// <param name=\"orderBy\">Sorts the elements of a sequence in ascending order according to a key.</param>\r\n" +
                "        /// <param name=\"includeProperties\">Specifies related entities to include in the query results. The navigation property \r\n" +
                "        /// to be included is specified starting with the type of entity being queried (<typeparamref name=\"T\"/>)</param>\r\n" +
                "        Task<IEnumerable<T>> GetAllAsync(Expression<Func<T, bool>> filter = null, bool noTracking = true, Expression<Func<T, object>> orderBy = null, params Expression<Func<T, object>>[] includeProperties);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Gets the first or default\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type to return</typeparam>\r\n" +
                "        /// <param name=\"filter\">Filters a sequence of values based on a predicate.</param>\r\n" +
                "        /// <param name=\"cancellationToken\"></param>\r\n" +
                "        /// <param name=\"includeProperties\">Specifies related entities to include in the query results. The navigation property \r\n" +
                "        /// to be included is specified starting with the type of entity being queried (<typeparamref name=\"T\"/>)</param>\r\n" +
                "        /// <returns><typeparamref name=\"T\"/></returns>\r\n" +
                "        Task<T> GetFirstOrDefaultAsync(Expression<Func<T, bool>> filter = null, bool noTracking = true, CancellationToken cancellationToken = default, params Expression<Func<T, object>>[] includeProperties);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Gets the first or default\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type to return</typeparam>\r\n" +
                "        /// <param name=\"filter\">Filters a sequence of values based on a predicate.</param>\r\n" +
                "        /// <param name=\"includeProperties\">Specifies related entities to include in the query results. The navigation property \r\n" +
                "        /// to be included is specified starting with the type of entity being queried (<typeparamref name=\"T\"/>)</param>\r\n" +
                "        /// <returns><typeparamref name=\"T\"/></returns>\r\n" +
                "        Task<T> GetFirstOrDefaultAsync(Expression<Func<T, bool>> filter = null, bool noTracking = true, params Expression<Func<T, object>>[] includeProperties);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Adds a new entity to database\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type of the entity to add</typeparam>\r\n" +
                "        /// <param name=\"entity\"></param>\r\n" +
                "        /// <param name=\"cancellationToken\"></param>\r\n" +
                "        Task AddAsync(T entity, CancellationToken cancellationToken = default);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Begins tracking the given entities, and any other reachable entities that are\r\n" +
                "        /// not already being tracked, in the EntityState.Added\" state such that they will\r\n" +
                "        /// be inserted into the database when DbContext.SaveChanges() is called.\r\n" +
                "        /// </summary>\r\n" +
                "        /// <param name=\"entities\"></param>\r\n" +
                "        /// <param name=\"cancellationToken\"></param>\r\n" +
                "        Task AddRangeAsync(IEnumerable<T> entities, CancellationToken cancellationToken = default);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Updates the entity\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type of the entity to update</typeparam>\r\n" +
                "        /// <param name=\"entity\"></param>\r\n" +
                "        Task UpdateAsync(T entity);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Updates a range of entities\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type of the IEnumerable entities to update</typeparam>\r\n" +
                "        /// <param name=\"entity\"></param>\r\n" +
                "        Task UpdateRangeAsync(IEnumerable<T> entity);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Deletes the entity by its id\r\n" +
                "        /// </summary>\r\n" +
                "        /// <param name=\"id\"></param>\r\n" +
                "        /// <param name=\"cancellationToken\"></param>\r\n" +
                "        Task RemoveAsync(int id, CancellationToken cancellationToken = default);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Deletes the entity\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type to delete</typeparam>\r\n" +
                "        /// <param name=\"entity\"></param>\r\n" +
                "        Task RemoveAsync(T entity);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Deletes a range of entities\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type of the IEnumerable entities to delete</typeparam>\r\n" +
                "        /// <param name=\"entity\"></param>\r\n" +
                "        Task RemoveRangeAsync(IEnumerable<T> entity);\r\n" +
                "\r\n" +
                "        #endregion\r\n" +
                "\r\n" +
                "        #region synchronous methods\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Gets the entity by id\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type to return</typeparam>\r\n" +
                "        /// <param name=\"id\"></param>\r\n" +
                "        /// <returns><typeparamref name=\"T\"/></returns>\r\n" +
                "        T Get(int id);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Gets all entities as IEnumerable of <typeparamref name=\"T\"/>\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type to return</typeparam>\r\n" +
                "        /// <param name=\"filter\">Filters a sequence of values based on a predicate.</param>\r\n" +
                "        /// <param name=\"orderBy\">Sorts the elements of a sequence in ascending order according to a key.</param>\r\n" +
                "        /// <param name=\"includeProperties\">Specifies related entities to include in the query results. The navigation property \r\n" +
                "        /// to be included is specified starting with the type of entity being queried (<typeparamref name=\"T\"/>)</param>\r\n" +
                "        IEnumerable<T> GetAll(Expression<Func<T, bool>> filter = null, \r\n" +
                "            bool noTracking = true, \r\n" +
                "            Expression<Func<T, object>> orderBy = null, \r\n" +
                "            params Expression<Func<T, object>>[] includeProperties);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Gets the first or default\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type to return</typeparam>\r\n" +
                "        /// <param name=\"filter\">Filters a sequence of values based on a predicate.</param>\r\n" +
                "        /// <param name=\"includeProperties\">Specifies related entities to include in the query results. The navigation property \r\n" +
                "        /// to be included is specified starting with the type of entity being queried (<typeparamref name=\"T\"/>)</param>\r\n" +
                "        /// <returns><typeparamref name=\"T\"/></returns>\r\n" +
                "        T GetFirstOrDefault(Expression<Func<T, bool>> filter = null, bool noTracking = true, params Expression<Func<T, object>>[] includeProperties);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Adds a new entity to database\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type of the entity to add</typeparam>\r\n" +
                "        /// <param name=\"entity\"></param>\r\n" +
                "        void Add(T entity);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Updates the entity\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type of the entity to update</typeparam>\r\n" +
                "        /// <param name=\"entity\"></param>\r\n" +
                "        void Update(T entity);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Updates a range of entities\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type of the IEnumerable entities to update</typeparam>\r\n" +
                "        /// <param name=\"entity\"></param>\r\n" +
                "        void UpdateRange(IEnumerable<T> entity);\r\n" +
                "\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Deletes the entity by its id\r\n" +
                "        /// </summary>\r\n" +
                "        /// <param name=\"id\"></param>\r\n" +
                "        void Remove(int id);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Deletes the entity\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type to delete</typeparam>\r\n" +
                "        /// <param name=\"entity\"></param>\r\n" +
                "        void Remove(T entity);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Deletes a range of entities\r\n" +
                "        /// </summary>\r\n" +
                "        /// <typeparam name=\"T\">The type of the IEnumerable entities to delete</typeparam>\r\n" +
                "        /// <param name=\"entity\"></param>\r\n" +
                "        void RemoveRange(IEnumerable<T> entity);\r\n" +
                "\r\n" +
                "        /// <summary>\r\n" +
                "        /// Begins tracking the given entities, and any other reachable entities that are\r\n" +
                "        /// not already being tracked, in the EntityState.Added state such that they will\r\n" +
                "        /// be inserted into the database when DbContext.SaveChanges() is called.\r\n" +
                "        /// </summary>\r\n" +
                "        /// <param name=\"entities\"></param>\r\n" +
                "        void AddRange(IEnumerable<T> entities);\r\n" +
                "\r\n" +
                "        #endregion\r\n" +
                "    }\r\n" +
                "}");
            // Nothing in the returned text depends on the tables; every call gives the same output
            // for the same Config.
            return sb.ToString();
        }

        /// <summary>
        /// Builds GenericRepository&lt;T&gt;, which wraps one DbSet&lt;T&gt; taken from the
        /// injected context. Its add, update and remove members only stage changes, and none calls
        /// SaveChanges; those changes reach the database when UnitOfWork.Save or SaveAsync runs on
        /// the same context. Queries turn off tracking by default, apply the filter, then each
        /// include, then the optional ordering.
        /// </summary>
        public static string Repository()
        {
            StringBuilder sb = new StringBuilder();

            if (!Config.Nullable)
            {
                sb.AppendLine("#nullable disable\n");
            }

            sb.AppendLine($"using {Config.ProjectNamespace}.{Config.IRepository};");
            sb.AppendLine($"using {Config.ScaffoldNamespace};");
            sb.AppendLine("using Microsoft.EntityFrameworkCore;");
            sb.AppendLine("using System.Collections.Generic;");
            sb.AppendLine("using System.Linq.Expressions;\n");
            sb.AppendLine($"namespace {Config.ProjectNamespace}.{Config.Repository}");
            // The context class name is inserted into the literal twice, as the field type and as
            // the constructor parameter. T is constrained to BaseEntity, which each entity gets as
            // its base class from EntityRepository's output.
            sb.AppendLine(
                "{\r\n" +
                "    public partial class GenericRepository<T> : IGenericRepository<T> where T : BaseEntity\r\n" +
                "    {\r\n" +
                "        private readonly " + Config.ScaffoldDataContextName + " _context;\r\n" +
                "        private readonly DbSet<T> _db;\r\n" +
                "\r\n" +
                "        public GenericRepository(" + Config.ScaffoldDataContextName + " context)\r\n" +
                "        {\r\n" +
                "            _context = context;\r\n" +
                "            _db = _context.Set<T>();\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        #region asynchronous methods\r\n" +
                "\r\n" +
                "        public virtual async Task AddAsync(T entity, CancellationToken cancellationToken = default)\r\n" +
                "        {\r\n" +
                "            await _db.AddAsync(entity, cancellationToken);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual async Task AddRangeAsync(IEnumerable<T> entities, CancellationToken cancellationToken = default)\r\n" +
                "        {\r\n" +
                "            await _db.AddRangeAsync(entities, cancellationToken);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual async Task<T> GetAsync(int id, CancellationToken cancellationToken = default)\r\n" +
                "        {\r\n" +
                "            return await _db.FindAsync(new object[] { id }, cancellationToken);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual async Task<IEnumerable<T>> GetAllAsync(Expression<Func<T, bool>> filter = null, bool noTracking = true, Expression < Func<T, object>> orderBy = null, CancellationToken cancellationToken = default, params Expression<Func<T, object>>[] includeProperties)\r\n" +
                "        {\r\n" +
                "            IQueryable<T> query = _db;\r\n" +
                "\r\n" +
                "            if (noTracking)\r\n" +
                "                query = query.AsNoTracking();\r\n" +
                "\r\n" +
                "            if (filter != null)\r\n" +
                "            {\r\n" +
                "                query = query.Where(filter);\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            if (includeProperties.Any())\r\n" +
                "            {\r\n" +
                "                var expressions = includeProperties.Select(ex => ex);\r\n" +
                "\r\n" +
                "                foreach (var expression in expressions)\r\n" +
                "                {\r\n" +
                "                    query = query.Include(expression);\r\n" +
                "                }\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            if (orderBy != null)\r\n" +
                "            {\r\n" +
                "                return await query.OrderBy(orderBy).ToListAsync(cancellationToken);\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            return await query.ToListAsync(cancellationToken);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual async Task<IEnumerable<T>> GetAllAsync(Expression<Func<T, bool>> filter = null, bool noTracking = true, Expression<Func<T, object>> orderBy = null, params Expression<Func<T, object>>[] includeProperties)\r\n" +
                "        {\r\n" +
                "            IQueryable<T> query = _db;\r\n" +
                "\r\n" +
                "            if (noTracking)\r\n" +
                "                query = query.AsNoTracking();\r\n" +
                "\r\n" +
                "            if (filter != null)\r\n" +
                "            {\r\n" +
                "                query = query.Where(filter);\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            if (includeProperties.Any())\r\n" +
                "            {\r\n" +
                "                var expressions = includeProperties.Select(ex => ex);\r\n" +
                "\r\n" +
                "                foreach (var expression in expressions)\r\n" +
                "                {\r\n" +
                "                    query = query.Include(expression);\r\n" +
                "                }\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            if (orderBy != null)\r\n" +
                "            {\r\n" +
                "                return await query.OrderBy(orderBy).ToListAsync();\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            return await query.ToListAsync();\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual async Task<T> GetFirstOrDefaultAsync(Expression<Func<T, bool>> filter = null, bool noTracking = true, CancellationToken cancellationToken = default, params Expression<Func<T, object>>[] includeProperties)\r\n" +
                "        {\r\n" +
                "            IQueryable<T> query = _db;\r\n" +
                "\r\n" +
                "            if (noTracking)\r\n" +
                "                query = query.AsNoTracking();\r\n" +
                "\r\n" +
                "            if (filter != null)\r\n" +
                "            {\r\n" +
                "                query = query.Where(filter);\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            if (includeProperties.Any())\r\n" +
                "            {\r\n" +
                "                var expressions = includeProperties.Select(ex => ex);\r\n" +
                "\r\n" +
                "                foreach (var expression in expressions)\r\n" +
                "                {\r\n" +
                "                    query = query.Include(expression);\r\n" +
                "                }\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            return await query.FirstOrDefaultAsync(cancellationToken);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual async Task<T> GetFirstOrDefaultAsync(Expression<Func<T, bool>> filter = null, bool noTracking = true, params Expression<Func<T, object>>[] includeProperties)\r\n" +
                "        {\r\n" +
                "            IQueryable<T> query = _db;\r\n" +
                "\r\n" +
                "            if (noTracking)\r\n" +
                "                query = query.AsNoTracking();\r\n" +
                "\r\n" +
                "            if (filter != null)\r\n" +
                "            {\r\n" +
                "                query = query.Where(filter);\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            if (includeProperties.Any())\r\n" +
                "            {\r\n" +
                "                var expressions = includeProperties.Select(ex => ex);\r\n" +
                "\r\n" +
                "                foreach (var expression in expressions)\r\n" +
                "                {\r\n" +
                "                    query = query.Include(expression);\r\n" +
                "                }\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            return await query.FirstOrDefaultAsync();\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual async Task UpdateAsync(T entity)\r\n" +
                "        {\r\n" +
                "            _db.Update(entity);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual async Task UpdateRangeAsync(IEnumerable<T> entity)\r\n" +
                "        {\r\n" +
                "            _db.UpdateRange(entity);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual async Task RemoveAsync(int id, CancellationToken cancellationToken = default)\r\n" +
                "        {\r\n" +
                "            T entity = await _db.FindAsync(new object[] { id }, cancellationToken);\r\n" +
                "            _db.Remove(entity);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual async Task RemoveAsync(T entity)\r\n" +
                "        {\r\n" +
                "            _db.Remove(entity);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual async Task RemoveRangeAsync(IEnumerable<T> entity)\r\n" +
                "        {\r\n" +
                "            _db.RemoveRange(entity);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        #endregion\r\n" +
                "\r\n" +
                "        #region synchronous methods\r\n" +
                "\r\n" +
                "        public virtual T Get(int id)\r\n" +
                "        {\r\n" +
                "            return _db.Find(id);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual IEnumerable<T> GetAll(Expression<Func<T, bool>> filter = null, bool noTracking = true, Expression<Func<T, object>> orderBy = null, params Expression<Func<T, object>>[] includeProperties)\r\n" +
                "        {\r\n" +
                "            IQueryable<T> query = _db;\r\n" +
                "\r\n" +
                "            if(noTracking)\r\n" +
                "                query = query.AsNoTracking();\r\n" +
                "           \r\n" +
                "\r\n" +
                "            if (filter != null)\r\n" +
                "            {\r\n" +
                "                query = query.Where(filter);\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            if (includeProperties.Any())\r\n" +
                "            {\r\n" +
                "                var expressions = includeProperties.Select(ex => ex);\r\n" +
                "\r\n" +
                "                foreach (var expression in expressions)\r\n" +
                "                {\r\n" +
                "                    query = query.Include(expression);\r\n" +
                "                }\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            if (orderBy != null)\r\n" +
                "            {\r\n" +
                "                return query.OrderBy(orderBy).ToList();\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            return query.ToList();\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual T GetFirstOrDefault(Expression<Func<T, bool>> filter = null, bool noTracking = true, params Expression<Func<T, object>>[] includeProperties)\r\n" +
                "        {\r\n" +
                "            IQueryable<T> query = _db;\r\n" +
                "\r\n" +
                "            if (noTracking)\r\n" +
                "                query = query.AsNoTracking();\r\n" +
                "\r\n" +
                "            if (filter != null)\r\n" +
                "            {\r\n" +
                "                query = query.Where(filter);\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            if (includeProperties.Any())\r\n" +
                "            {\r\n" +
                "                var expressions = includeProperties.Select(ex => ex);\r\n" +
                "\r\n" +
                "                foreach (var expression in expressions)\r\n" +
                "                {\r\n" +
                "                    query = query.Include(expression);\r\n" +
                "                }\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            return query.FirstOrDefault();\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual void Add(T entity)\r\n" +
                "        {\r\n" +
                "            _db.Add(entity);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual void AddRange(IEnumerable<T> entities)\r\n" +
                "        {\r\n" +
                "            _db.AddRange(entities);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual void Update(T entity)\r\n" +
                "        {\r\n" +
                "            _db.Update(entity);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual void UpdateRange(IEnumerable<T> entity)\r\n" +
                "        {\r\n" +
                "            _db.UpdateRange(entity);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual void Remove(int id)\r\n" +
                "        {\r\n" +
                "            T entity = _db.Find(id);\r\n" +
                "            _db.Remove(entity);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual void Remove(T entity)\r\n" +
                "        {\r\n" +
                "            _db.Remove(entity);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual void RemoveRange(IEnumerable<T> entity)\r\n" +
                "        {\r\n" +
                "            _db.RemoveRange(entity);\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        #endregion\r\n" +
                "    }\r\n" +
                "}");
            return sb.ToString();
        }

        /// <summary>
        /// Builds the empty IBaseEntity marker interface. It is declared partial so other parts can
        /// add members shared by every entity.
        /// </summary>
        public static string IBaseEntity()
        {
            StringBuilder sb = new StringBuilder();

            if (!Config.Nullable)
            {
                sb.AppendLine("#nullable disable\n");
            }

            sb.AppendLine($"namespace {Config.ScaffoldNamespace}");
            sb.AppendLine("{");
            sb.AppendLine("    public partial interface IBaseEntity");
            sb.AppendLine("    {");
            sb.AppendLine("    }");
            sb.AppendLine("}");
            return sb.ToString();
        }

        /// <summary>
        /// Builds the empty BaseEntity class that implements IBaseEntity. It is what
        /// GenericRepository's constraint requires and what EntityRepository gives each entity as
        /// its base class.
        /// </summary>
        public static string BaseEntity()
        {
            StringBuilder sb = new StringBuilder();

            if (!Config.Nullable)
            {
                sb.AppendLine("#nullable disable\n");
            }

            // Placed in the scaffolded namespace, which is also where EntityRepository writes the
            // partial entities, so they can name BaseEntity without a using line.
            sb.AppendLine($"namespace {Config.ScaffoldNamespace}");
            sb.AppendLine("{");
            sb.AppendLine("    public partial class BaseEntity : IBaseEntity");
            sb.AppendLine("    {");
            sb.AppendLine("    }");
            sb.AppendLine("}");
            return sb.ToString();
        }

        /// <summary>
        /// Builds I{name}Repository, which inherits every generic member for that entity and
        /// contains only commented sample signatures. UnitOfWork exposes each table through this
        /// interface.
        /// </summary>
        public static string ITableRepository(TableViewDefinition tableViewDefinition)
        {
            StringBuilder sb = new StringBuilder();
            string name = tableViewDefinition.TableViewName;

            if (!Config.Nullable)
            {
                sb.AppendLine("#nullable disable\n");
            }

            sb.AppendLine($"using {Config.ScaffoldNamespace};");
            sb.AppendLine("");
            sb.AppendLine($"namespace {Config.ProjectNamespace}.{Config.IRepository}");
            sb.AppendLine("{");
            // Closes the generic interface over the entity, so IGenericRepository<Customer>
            // requires Customer to implement IBaseEntity, which it gets through BaseEntity.
            sb.AppendLine($"    public partial interface I{name}Repository : IGenericRepository<{name}>");
            sb.AppendLine("    {");
            sb.AppendLine("       /*");
            sb.AppendLine("       Sample method\n");
            sb.AppendLine($"       Task<string> YourFirstMethodOf{name}(Guid Id);");
            sb.AppendLine($"       Task<Object> YourSecondMethodOf{name}(Object obj);");
            sb.AppendLine("       */");
            sb.AppendLine("    }");
            sb.AppendLine("}");
            return sb.ToString();
        }

        /// <summary>
        /// Builds {name}Repository, the concrete class behind I{name}Repository. The generic base
        /// supplies all the members, and the block comment holds sample overrides.
        /// </summary>
        public static string TableRepository(TableViewDefinition tableViewDefinition)
        {
            StringBuilder sb = new StringBuilder();
            string name = tableViewDefinition.TableViewName;

            if (!Config.Nullable)
            {
                sb.AppendLine("#nullable disable\n");
            }

            sb.AppendLine($"using {Config.ProjectNamespace}.{Config.IRepository};");
            sb.AppendLine($"using {Config.ScaffoldNamespace};");
            sb.AppendLine("");
            sb.AppendLine($"namespace {Config.ProjectNamespace}.{Config.Repository}");
            sb.AppendLine("{");
            // Inherits the generic implementation and implements the per-table interface; base(db)
            // passes the same context on to GenericRepository, which takes its DbSet from it.
            sb.AppendLine($"    public partial class {name}Repository : GenericRepository<{name}>, I{name}Repository");
            sb.AppendLine("    {");
            // GenericRepository's _context is private, so this class keeps its own reference to
            // the same context for any table-specific queries.
            sb.AppendLine($"        private readonly {Config.ScaffoldDataContextName} _context;");
            sb.AppendLine("");
            sb.AppendLine($"        public {name}Repository({Config.ScaffoldDataContextName} db) : base(db)");
            sb.AppendLine("        {");
            sb.AppendLine("            _context = db;");
            sb.AppendLine("        }\n");
            sb.AppendLine("        /*");
            sb.AppendLine("        // Sample if you want to override generic method");
            sb.AppendLine("        ");
            sb.AppendLine("        ");
            sb.AppendLine("        ");
            sb.AppendLine("        ");
            sb.AppendLine("        ");
            sb.AppendLine("        ");
            sb.AppendLine($"        // Sample implementation from I{name}Repository\n");
            sb.AppendLine($"        public Task<string> YourFirstMethodOf{name}(Guid Id)");
            sb.AppendLine("        {");
            sb.AppendLine("        \tthrow new NotImplementedException();");
            sb.AppendLine("        }\n");
            sb.AppendLine($"        public Task<Object> YourSecondMethodOf{name}(Object obj)");
            sb.AppendLine("        {");
            sb.AppendLine("        \tthrow new NotImplementedException();");
            sb.AppendLine("        }");
            sb.AppendLine("        */");
            sb.AppendLine("    }");
            sb.AppendLine("}");
            return sb.ToString();
        }

        /// <summary>
        /// Builds a partial declaration of the scaffolded entity class that adds BaseEntity as its
        /// base. The compiler merges all partial declarations of a class, which works only if the
        /// scaffolded declaration is also partial and in the same namespace. The merged class then
        /// meets the T : BaseEntity constraint of GenericRepository.
        /// </summary>
        public static string EntityRepository(TableViewDefinition tableViewDefinition)
        {
            StringBuilder sb = new StringBuilder();

            if (!Config.Nullable)
            {
                sb.AppendLine("#nullable disable\n");
            }

            sb.AppendLine($"namespace {Config.ScaffoldNamespace}");
            sb.AppendLine("{");
            sb.AppendLine($"    public partial class {tableViewDefinition.TableViewName} : BaseEntity");
            sb.AppendLine("    {");
            sb.AppendLine("    }");
            sb.AppendLine("}");
            return sb.ToString();
        }

        /// <summary>
        /// Builds the interface for calling stored procedures through Dapper. Every member takes
        /// the procedure name, optional DynamicParameters, an optional connection and an optional
        /// transaction, so a caller can run several calls on one connection inside one transaction.
        /// </summary>
        public static string ISpCall()
        {
            StringBuilder sb = new StringBuilder();

            if (!Config.Nullable)
            {
                sb.AppendLine("#nullable disable\n");
            }

            sb.AppendLine("using System.Data;");
            sb.AppendLine("using Dapper;");
            sb.AppendLine($"namespace {Config.ProjectNamespace}.{Config.IRepository}");
            sb.AppendLine("{");
            sb.AppendLine(
                "\r\n" +
                "\tpublic interface ISpCall : IDisposable\r\n" +
                "\t{\r\n" +
                "\t\tnew void Dispose();\r\n" +
                "\r\n" +
                "\t\t/// <summary>\r\n" +
                "\t\t/// Execute parameterized SQL.\r\n" +
                "\t\t/// </summary>\r\n" +
                "\t\t/// <param name=\"procedureName\"></param>\r\n" +
                "\t\t/// <param name=\"param\"></param>\r\n" +
                "\t\t/// <param name=\"connection\"></param>\r\n" +
                "\t\t/// <param name=\"transaction\"></param>\r\n" +
                "\t\t/// <param name=\"commandTimeout\"></param>\r\n" +
                "\t\tvoid Execute(string procedureName, DynamicParameters? param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null);\r\n" +
                "\r\n" +
                "\t\t/// <summary>\r\n" +
                "\t\t/// Execute a command asynchronously using Task.\r\n" +
                "\t\t/// </summary>\r\n" +
                "\t\t/// <param name=\"procedureName\"></param>\r\n" +
                "\t\t/// <param name=\"param\"></param>\r\n" +
                "\t\t/// <param name=\"connection\"></param>\r\n" +
                "\t\t/// <param name=\"transaction\"></param>\r\n" +
                "\t\t/// <param name=\"commandTimeout\"></param>\r\n" +
                "\t\t/// <param name=\"cancellationToken\"></param>\r\n" +
                "\t\tTask ExecuteAsync(string procedureName, DynamicParameters? param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null, CancellationToken cancellationToken = default);\r\n" +
                "\r\n" +
                "\t\t/// <summary>\r\n" +
                "\t\t/// Execute parameterized SQL.\r\n" +
                "\t\t/// </summary>\r\n" +
                "\t\t/// <typeparam name=\"T\"></typeparam>\r\n" +
                "\t\t/// <param name=\"procedureName\"></param>\r\n" +
                "\t\t/// <param name=\"param\"></param>\r\n" +
                "\t\t/// <param name=\"connection\"></param>\r\n" +
                "\t\t/// <param name=\"transaction\"></param>\r\n" +
                "\t\t/// <param name=\"commandTimeout\"></param>\r\n" +
                "\t\t/// <returns>IEnumerable of <typeparamref name=\"T\"/></returns>\r\n" +
                "\t\tIEnumerable<T> List<T>(string procedureName, DynamicParameters? param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null);\r\n" +
                "\r\n" +
                "\t\t/// <summary>\r\n" +
                "\t\t/// Executes a query\r\n" +
                "\t\t/// </summary>\r\n" +
                "\t\t/// <typeparam name=\"T\"></typeparam>\r\n" +
                "\t\t/// <param name=\"procedureName\"></param>\r\n" +
                "\t\t/// <param name=\"param\"></param>\r\n" +
                "\t\t/// <param name=\"connection\"></param>\r\n" +
                "\t\t/// <param name=\"transaction\"></param>\r\n" +
                "\t\t/// <param name=\"commandTimeout\"></param>\r\n" +
                "\t\t/// <param name=\"cancellationToken\"></param>\r\n" +
                "\t\t/// <returns>IEnumerable of <typeparamref name=\"T\"/></returns>\r\n" +
                "\t\tTask<IEnumerable<T>> ListAsync<T>(string procedureName, DynamicParameters? param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null, CancellationToken cancellationToken = default);\r\n" +
                "\r\n" +
                "\t\t/// <summary>\r\n" +
                "\t\t///  Execute a command that returns multiple result sets, and access each in turn.\r\n" +
                "\t\t/// </summary>\r\n" +
                "\t\t/// <typeparam name=\"T1\"></typeparam>\r\n" +
                "\t\t/// <typeparam name=\"T2\"></typeparam>\r\n" +
                "\t\t/// <param name=\"procedureName\"></param>\r\n" +
                "\t\t/// <param name=\"param\"></param>\r\n" +
                "\t\t/// <param name=\"connection\"></param>\r\n" +
                "\t\t/// <param name=\"transaction\"></param>\r\n" +
                "\t\t/// <param name=\"commandTimeout\"></param>\r\n" +
                "\t\t/// <returns>Tuple IEnumerable <typeparamref name=\"T1\"/> and IEnumerable <typeparamref name=\"T2\"/></returns>\r\n" +
                "\t\tTuple<IEnumerable<T1>, IEnumerable<T2>> List<T1, T2>(string procedureName, DynamicParameters? param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null);\r\n" +
                "\r\n" +
                "\t\t/// <summary>\r\n" +
                "\t\t/// Execute a command asynchronously using Task that returns multiple result sets, and access each in turn.\r\n" +
                "\t\t/// </summary>\r\n" +
                "\t\t/// <typeparam name=\"T1\"></typeparam>\r\n" +
                "\t\t/// <typeparam name=\"T2\"></typeparam>\r\n" +
                "\t\t/// <param name=\"procedureName\"></param>\r\n" +
                "\t\t/// <param name=\"param\"></param>\r\n" +
                "\t\t/// <param name=\"connection\"></param>\r\n" +
                "\t\t/// <param name=\"transaction\"></param>\r\n" +
                "\t\t/// <param name=\"commandTimeout\"></param>\r\n" +
                "\t\t/// <param name=\"cancellationToken\"></param>\r\n" +
                "\t\t/// <returns>Tuple IEnumerable <typeparamref name=\"T1\"/> and IEnumerable <typeparamref name=\"T2\"/></returns>\r\n" +
                "\t\tTask<Tuple<IEnumerable<T1>, IEnumerable<T2>>> ListAsync<T1, T2>(string procedureName, DynamicParameters? param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null, CancellationToken cancellationToken = default);\r\n" +
                "\r\n" +
                "\t\t/// <summary>\r\n" +
                "\t\t/// Executes a query\r\n" +
                "\t\t/// </summary>\r\n" +
                "\t\t/// <typeparam name=\"T\"></typeparam>\r\n" +
                "\t\t/// <param name=\"procedureName\"></param>\r\n" +
                "\t\t/// <param name=\"param\"></param>\r\n" +
                "\t\t/// <param name=\"connection\"></param>\r\n" +
                "\t\t/// <param name=\"transaction\"></param>\r\n" +
                "\t\t/// <param name=\"commandTimeout\"></param>\r\n" +
                "\t\t/// <returns>One record of type <typeparamref name=\"T\"/></returns>\r\n" +
                "\t\tT OneRecord<T>(string procedureName, DynamicParameters? param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null);\r\n" +
                "\r\n" +
                "\t\t/// <summary>\r\n" +
                "\t\t/// Executes a query asynchronously using Task\r\n" +
                "\t\t/// </summary>\r\n" +
                "\t\t/// <typeparam name=\"T\"></typeparam>\r\n" +
                "\t\t/// <param name=\"procedureName\"></param>\r\n" +
                "\t\t/// <param name=\"param\"></param>\r\n" +
                "\t\t/// <param name=\"connection\"></param>\r\n" +
                "\t\t/// <param name=\"transaction\"></param>\r\n" +
                "\t\t/// <param name=\"commandTimeout\"></param>\r\n" +
                "\t\t/// <param name=\"cancellationToken\"></param>\r\n" +
                "\t\t/// <returns>One record of type <typeparamref name=\"T\"/></returns>\r\n" +
                "\t\tTask<T?> OneRecordAsync<T>(string procedureName, DynamicParameters? param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null, CancellationToken cancellationToken = default);\r\n" +
                "\r\n" +
                "\t\t/// <summary>\r\n" +
                "\t\t/// Execute parameterized SQL that selects a single value.\r\n" +
                "\t\t/// </summary>\r\n" +
                "\t\t/// <typeparam name=\"T\"></typeparam>\r\n" +
                "\t\t/// <param name=\"procedureName\"></param>\r\n" +
                "\t\t/// <param name=\"param\"></param>\r\n" +
                "\t\t/// <param name=\"connection\"></param>\r\n" +
                "\t\t/// <param name=\"transaction\"></param>\r\n" +
                "\t\t/// <param name=\"commandTimeout\"></param>\r\n" +
                "\t\t/// <returns>A single record of type <typeparamref name=\"T\"/></returns>\r\n" +
                "\t\tT Single<T>(string procedureName, DynamicParameters? param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null);\r\n" +
                "\r\n" +
                "\t\t/// <summary>\r\n" +
                "\t\t/// Execute parameterized SQL asynchronously using Task that selects a single value.\r\n" +
                "\t\t/// </summary>\r\n" +
                "\t\t/// <typeparam name=\"T\"></typeparam>\r\n" +
                "\t\t/// <param name=\"procedureName\"></param>\r\n" +
                "\t\t/// <param name=\"param\"></param>\r\n" +
                "\t\t/// <param name=\"connection\"></param>\r\n" +
                "\t\t/// <param name=\"transaction\"></param>\r\n" +
                "\t\t/// <param name=\"commandTimeout\"></param>\r\n" +
                "\t\t/// <returns>A single record of type <typeparamref name=\"T\"/></returns>\r\n" +
                "\t\tTask<T> SingleAsync<T>(string procedureName, DynamicParameters? param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null);\r\n" +
                "\t}");
            // Closes the namespace. The literal above ends with the interface's own closing brace.
            sb.AppendLine("}");
            return sb.ToString();
        }

        /// <summary>
        /// Builds the Dapper-based ISpCall implementation. Each method uses the connection passed
        /// in, or otherwise creates one from the stored connection string. It then opens the
        /// connection, runs the procedure as CommandType.StoredProcedure, and closes and disposes
        /// the connection only if it created it. A connection supplied by the caller is opened by
        /// the method and left open afterwards.
        /// </summary>
        public static string SpCall()
        {
            StringBuilder sb = new StringBuilder();

            if (!Config.Nullable)
            {
                sb.AppendLine("#nullable disable\n");
            }

            sb.AppendLine("using Dapper;");
            sb.AppendLine("using Microsoft.Data.SqlClient;");
            sb.AppendLine("using Microsoft.EntityFrameworkCore;");
            sb.AppendLine("using System;");
            sb.AppendLine("using System.Collections.Generic;");
            sb.AppendLine("using System.Data;");
            sb.AppendLine("using System.Linq;");
            sb.AppendLine("using System.Text;");
            sb.AppendLine("using System.Threading.Tasks;");
            sb.AppendLine($"using {Config.ProjectNamespace}.{Config.IRepository};");
            sb.AppendLine($"using {Config.ScaffoldNamespace};\n");
            sb.AppendLine($"namespace {Config.ProjectNamespace}.{Config.Repository}");
            // In the generated class connectionString is static and is set by every constructor
            // call, so all instances read the string from the most recently created one. The
            // two-result methods read the T1 result set and then the T2 set, in that order, before
            // the connection is closed.
            sb.AppendLine(
                "{\r\n" +
                "    public partial class SpCall : ISpCall\r\n" +
                "    {\r\n" +
                "        private readonly " + Config.ScaffoldDataContextName + " _context;\r\n" +
                "        private static string connectionString = \"\";\r\n" +
                "\r\n" +
                "        public SpCall(" + Config.ScaffoldDataContextName + " context)\r\n" +
                "        {\r\n" +
                "            _context = context;\r\n" +
                "            connectionString = _context.Database.GetDbConnection().ConnectionString;\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        public virtual void Dispose()\r\n" +
                "        {\r\n" +
                "            _context.Dispose();\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        #region asynchronous methods\r\n" +
                "\r\n" +
                "        /// <inheritdoc/>\r\n" +
                "        public virtual async Task ExecuteAsync(string procedureName, DynamicParameters param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null, CancellationToken cancellationToken = default)\r\n" +
                "        {\r\n" +
                "            IDbConnection dbConnection = connection ?? new SqlConnection(connectionString);\r\n" +
                "            dbConnection.Open();\r\n" +
                "\r\n" +
                "            await dbConnection.ExecuteAsync(new CommandDefinition(procedureName, param, transaction, commandTimeout, CommandType.StoredProcedure, CommandFlags.Buffered, cancellationToken));\r\n" +
                "\r\n" +
                "            if (connection == null)\r\n" +
                "            {\r\n" +
                "                dbConnection.Close();\r\n" +
                "                dbConnection.Dispose();\r\n" +
                "            }\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        /// <inheritdoc/>\r\n" +
                "        public virtual async Task<IEnumerable<T>> ListAsync<T>(string procedureName, DynamicParameters param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null, CancellationToken cancellationToken = default)\r\n" +
                "        {\r\n" +
                "            IDbConnection dbConnection = connection ?? new SqlConnection(connectionString);\r\n" +
                "            dbConnection.Open();\r\n" +
                "\r\n" +
                "            var result = await dbConnection\r\n" +
                "                .QueryAsync<T>(new CommandDefinition(procedureName, param, transaction, commandTimeout, CommandType.StoredProcedure, CommandFlags.Buffered, cancellationToken));\r\n" +
                "\r\n" +
                "\r\n" +
                "            if (connection == null)\r\n" +
                "            {\r\n" +
                "                dbConnection.Close();\r\n" +
                "                dbConnection.Dispose();\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            return result;\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        /// <inheritdoc/>\r\n" +
                "        public virtual async Task<Tuple<IEnumerable<T1>, IEnumerable<T2>>> ListAsync<T1, T2>(string procedureName, DynamicParameters param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null, CancellationToken cancellationToken = default)\r\n" +
                "        {\r\n" +
                "            IDbConnection dbConnection = connection ?? new SqlConnection(connectionString);\r\n" +
                "            dbConnection.Open();\r\n" +
                "\r\n" +
                "            var result = await dbConnection.QueryMultipleAsync(new CommandDefinition(procedureName, param, transaction, commandTimeout, CommandType.StoredProcedure, CommandFlags.Buffered, cancellationToken));\r\n" +
                "            var item1 = (await result.ReadAsync<T1>()).ToList();\r\n" +
                "            var item2 = (await result.ReadAsync<T2>()).ToList();\r\n" +
                "\r\n" +
                "            if (connection == null)\r\n" +
                "            {\r\n" +
                "                dbConnection.Close();\r\n" +
                "                dbConnection.Dispose();\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            if (item1 != null && item2 != null)\r\n" +
                "            {\r\n" +
                "                return new Tuple<IEnumerable<T1>, IEnumerable<T2>>(item1, item2);\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            return new Tuple<IEnumerable<T1>, IEnumerable<T2>>(new List<T1>(), new List<T2>());\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        /// <inheritdoc/>\r\n" +
                "        public virtual async Task<T> OneRecordAsync<T>(string procedureName, DynamicParameters param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null, CancellationToken cancellationToken = default)\r\n" +
                "        {\r\n" +
                "            IDbConnection dbConnection = connection ?? new SqlConnection(connectionString);\r\n" +
                "            dbConnection.Open();\r\n" +
                "\r\n" +
                "            var value = dbConnection.Query<T>(new CommandDefinition(procedureName, param, transaction, commandTimeout, CommandType.StoredProcedure, CommandFlags.Buffered, cancellationToken));\r\n" +
                "            var result = value.FirstOrDefault();\r\n" +
                "\r\n" +
                "            if (connection == null)\r\n" +
                "            {\r\n" +
                "                dbConnection.Close();\r\n" +
                "                dbConnection.Dispose();\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            return result;\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        /// <inheritdoc/>\r\n" +
                "        public virtual async Task<T> SingleAsync<T>(string procedureName, DynamicParameters param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null)\r\n" +
                "        {\r\n" +
                "            IDbConnection dbConnection = connection ?? new SqlConnection(connectionString);\r\n" +
                "            dbConnection.Open();\r\n" +
                "\r\n" +
                "            var result = await dbConnection.ExecuteScalarAsync<T>(procedureName, param, commandType: CommandType.StoredProcedure, transaction: transaction, commandTimeout: commandTimeout);\r\n" +
                "\r\n" +
                "            if (connection == null)\r\n" +
                "            {\r\n" +
                "                dbConnection.Close();\r\n" +
                "                dbConnection.Dispose();\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            return result;\r\n" +
                "        }\r\n" +
                "        #endregion\r\n" +
                "\r\n" +
                "        #region synchronous methods\r\n" +
                "        /// <inheritdoc/>\r\n" +
                "        public virtual void Execute(string procedureName, DynamicParameters param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null)\r\n" +
                "        {\r\n" +
                "            IDbConnection dbConnection = connection ?? new SqlConnection(connectionString);\r\n" +
                "            dbConnection.Open();\r\n" +
                "\r\n" +
                "            dbConnection.Execute(procedureName, param, transaction: transaction, commandTimeout: commandTimeout, commandType: CommandType.StoredProcedure);\r\n" +
                "\r\n" +
                "            if (connection == null)\r\n" +
                "            {\r\n" +
                "                dbConnection.Close();\r\n" +
                "                dbConnection.Dispose();\r\n" +
                "            }\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        /// <inheritdoc/>\r\n" +
                "        public virtual IEnumerable<T> List<T>(string procedureName, DynamicParameters param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null)\r\n" +
                "        {\r\n" +
                "            IDbConnection dbConnection = connection ?? new SqlConnection(connectionString);\r\n" +
                "            dbConnection.Open();\r\n" +
                "\r\n" +
                "            var result = dbConnection.Query<T>(procedureName, param, commandType: CommandType.StoredProcedure, transaction: transaction, commandTimeout: commandTimeout);\r\n" +
                "\r\n" +
                "            if (connection == null)\r\n" +
                "            {\r\n" +
                "                dbConnection.Close();\r\n" +
                "                dbConnection.Dispose();\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            return result;\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        /// <inheritdoc/>\r\n" +
                "        public virtual Tuple<IEnumerable<T1>, IEnumerable<T2>> List<T1, T2>(string procedureName, DynamicParameters param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null)\r\n" +
                "        {\r\n" +
                "            IDbConnection dbConnection = connection ?? new SqlConnection(connectionString);\r\n" +
                "            dbConnection.Open();\r\n" +
                "\r\n" +
                "            var result = dbConnection.QueryMultiple(procedureName, param, commandType: CommandType.StoredProcedure, transaction: transaction, commandTimeout: commandTimeout);\r\n" +
                "            var item1 = result.Read<T1>().ToList();\r\n" +
                "            var item2 = result.Read<T2>().ToList();\r\n" +
                "\r\n" +
                "            if (connection == null)\r\n" +
                "            {\r\n" +
                "                dbConnection.Close();\r\n" +
                "                dbConnection.Dispose();\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            if (item1 != null && item2 != null)\r\n" +
                "            {\r\n" +
                "                return new Tuple<IEnumerable<T1>, IEnumerable<T2>>(item1, item2);\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            return new Tuple<IEnumerable<T1>, IEnumerable<T2>>(new List<T1>(), new List<T2>());\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        /// <inheritdoc/>\r\n" +
                "        public virtual T OneRecord<T>(string procedureName, DynamicParameters param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null)\r\n" +
                "        {\r\n" +
                "            IDbConnection dbConnection = connection ?? new SqlConnection(connectionString);\r\n" +
                "            dbConnection.Open();\r\n" +
                "\r\n" +
                "            var value = dbConnection.Query<T>(procedureName, param, commandType: CommandType.StoredProcedure, transaction: transaction, commandTimeout: commandTimeout);\r\n" +
                "            var result = value.FirstOrDefault();\r\n" +
                "\r\n" +
                "            if (connection == null)\r\n" +
                "            {\r\n" +
                "                dbConnection.Close();\r\n" +
                "                dbConnection.Dispose();\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            return result;\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        /// <inheritdoc/>\r\n" +
                "        public virtual T Single<T>(string procedureName, DynamicParameters param = null, IDbConnection? connection = null, IDbTransaction? transaction = null, int? commandTimeout = null)\r\n" +
                "        {\r\n" +
                "            IDbConnection dbConnection = connection ?? new SqlConnection(connectionString);\r\n" +
                "            dbConnection.Open();\r\n" +
                "\r\n" +
                "            var result = dbConnection.ExecuteScalar<T>(procedureName, param, commandType: CommandType.StoredProcedure, transaction: transaction, commandTimeout: commandTimeout);\r\n" +
                "\r\n" +
                "            if (connection == null)\r\n" +
                "            {\r\n" +
                "                dbConnection.Close();\r\n" +
                "                dbConnection.Dispose();\r\n" +
                "            }\r\n" +
                "\r\n" +
                "            return result;\r\n" +
                "        }\r\n" +
                "        #endregion\r\n" +
                "    }\r\n" +
                "}");
            // The generated class ends inside the literal, so the string is complete here.
            return sb.ToString();
        }

        /// <summary>
        /// Builds the unit-of-work interface. It has one repository property for each table and
        /// view returned by TablesAndViews, named after the table itself, plus SpCall, Save and
        /// SaveAsync. Because it queries the database instead of taking a list, its members reflect
        /// whichever tables exist when it runs.
        /// </summary>
        public static string IUnitOfWork()
        {
            StringBuilder sb = new StringBuilder();
            // The table list comes from the database rather than from a parameter, so this call
            // needs a working Config.Connection.
            List<TableViewDefinition> tables = TablesAndViews();

            if (!Config.Nullable)
            {
                sb.AppendLine("#nullable disable\n");
            }

            sb.AppendLine($"using {Config.ScaffoldNamespace};\n");
            sb.AppendLine($"namespace {Config.ProjectNamespace}.{Config.IRepository}");
            sb.AppendLine("{");
            sb.AppendLine("   public partial interface IUnitOfWork : IDisposable");
            sb.AppendLine("   {");
            foreach (TableViewDefinition table in tables)
            {
                // For table Customer this writes ICustomerRepository Customer { get; }, so an
                // I{name}Repository interface must exist for every table listed.
                sb.AppendLine($"\t\tI{table.TableViewName}Repository {table.TableViewName} {{ get; }}");
            }
            sb.AppendLine("       ISpCall SpCall { get; }");
            sb.AppendLine("       void Save();");
            sb.AppendLine("       Task SaveAsync();");
            sb.AppendLine("   }");
            sb.AppendLine("}");
            return sb.ToString();
        }

        /// <summary>
        /// Builds the class behind IUnitOfWork. Its constructor receives the context, an ISpCall
        /// and one repository per table, and assigns each to its property. Save and SaveAsync
        /// commit only the context passed here, so repository changes are saved only when the
        /// repositories were built on that same context instance.
        /// </summary>
        public static string UnitOfWork()
        {
            StringBuilder sb = new StringBuilder();
            // Queries the server again, separately from IUnitOfWork. Both use the same sort, so
            // their members match as long as the tables do not change between the two calls.
            List<TableViewDefinition> tables = TablesAndViews();

            if (!Config.Nullable)
            {
                sb.AppendLine("#nullable disable\n");
            }

            sb.AppendLine($"using {Config.ProjectNamespace}.{Config.IRepository};");
            sb.AppendLine($"using {Config.ScaffoldNamespace};");
            sb.AppendLine("using static System.Net.Mime.MediaTypeNames;\n");
            sb.AppendLine($"namespace {Config.ProjectNamespace}.{Config.Repository}");
            sb.AppendLine("{");
            sb.AppendLine("   public partial class UnitOfWork : IUnitOfWork, IDisposable");
            sb.AppendLine("   {");
            sb.AppendLine($"       private readonly {Config.ScaffoldDataContextName} _context;");
            sb.AppendLine("       public ISpCall SpCall { get; private set; }");
            // Each property has a private setter, so only the constructor below assigns it.
            foreach (TableViewDefinition table in tables)
            {
                sb.AppendLine($"       public I{table.TableViewName}Repository {table.TableViewName} {{get; private set;}} ");
            }
            sb.AppendLine($"       public UnitOfWork({Config.ScaffoldDataContextName} context,  ");
            sb.AppendLine("           ISpCall sPCall,");
            // Every parameter except the last ends with a comma. For tables Customer and Order the
            // lines are ICustomerRepository CustomerRepository, then IOrderRepository
            // OrderRepository.
            for (int i = 0; i < tables.Count; i++)
            {
                if (i == tables.Count - 1)
                {
                    sb.AppendLine($"           I{tables[i].TableViewName}Repository {tables[i].TableViewName}Repository");
                }
                else
                {
                    sb.AppendLine($"           I{tables[i].TableViewName}Repository {tables[i].TableViewName}Repository,");
                }
            }
            sb.AppendLine("       )");
            sb.AppendLine("       {");
            sb.AppendLine("           _context = context;");
            sb.AppendLine("           SpCall = sPCall;");
            // Copies each constructor parameter into the property named after its table, in the
            // same order as the parameter list.
            foreach (TableViewDefinition table in tables)
            {
                sb.AppendLine($"           {table.TableViewName} = {table.TableViewName}Repository;");
            }
            sb.AppendLine("       }\n");
            sb.AppendLine("       public virtual void Dispose()");
            sb.AppendLine("       {");
            // Only the context is disposed here; the repositories and SpCall are not disposed by
            // this method.
            sb.AppendLine("           if (_context != null)");
            sb.AppendLine("           {");
            sb.AppendLine("               _context.Dispose();");
            sb.AppendLine("               GC.SuppressFinalize(this);");
            sb.AppendLine("           }");
            sb.AppendLine("       }\n");
            sb.AppendLine("       public virtual void Save()");
            sb.AppendLine("       {");
            // Commits, in one SaveChanges call, every change staged on this context, including
            // changes staged through the generic repositories built on it.
            sb.AppendLine("           _context.SaveChanges();");
            sb.AppendLine("       }\n");
            sb.AppendLine("       public virtual async Task SaveAsync()");
            sb.AppendLine("       {");
            // The async form of Save for the same context.
            sb.AppendLine("           await _context.SaveChangesAsync();");
            sb.AppendLine("       }");
            sb.AppendLine("   }");
            sb.AppendLine("}");
            return sb.ToString();
        }
    }
}
