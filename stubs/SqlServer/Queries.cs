// Part of the SQL Server stand-in (not SQL Server): recognises the catalog queries that its clients
// send and answers each from the catalog, the logged-in database and the parameters.
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

public class Queries
{
    private readonly Catalog catalog;
    private readonly string database;
    private const string DefaultSchema = "dbo";
    // SQL Server 2008: the scaffolder then asks for no sequences, temporal or memory-optimized tables
    private const byte CompatibilityLevel = 100;
    private const int EngineEdition = 3;

    public Queries(Catalog catalog, string database)
    {
        this.catalog = catalog;
        this.database = database;
    }

    private static ResultColumn N(string name) => new(name, SqlType.NVarChar);
    private static ResultColumn I(string name) => new(name, SqlType.Int);
    private static ResultColumn B(string name) => new(name, SqlType.Bit);
    private static ResultColumn T(string name) => new(name, SqlType.TinyInt);

    private static Result Rows(ResultColumn[] columns, IEnumerable<object?[]> rows) => new(columns, rows.ToList());
    private static Result Scalar(ResultColumn column, object? value) => new(new[] { column }, new() { new[] { value } });

    private bool IsDatabase(string name) => name.Equals(database, StringComparison.OrdinalIgnoreCase);

    /// <summary>The result of a statement, or null when the stand-in does not answer it.</summary>
    public Result? Answer(string statement, Dictionary<string, object?> parameters)
    {
        string sql = Regex.Replace(statement, @"\s+", " ").Trim().TrimEnd(';').ToUpperInvariant();

        if (sql.Contains("INFORMATION_SCHEMA.TABLES"))
            return InformationSchemaTables(statement);
        if (sql.Contains("INFORMATION_SCHEMA.COLUMNS"))
            return InformationSchemaColumns(parameters);
        if (sql.Contains("HAS_PERMS_BY_NAME("))
            return Scalar(I(""), 1);
        if (sql.Contains("SERVERPROPERTY('ENGINEEDITION')"))
            return Scalar(I(""), EngineEdition);
        if (sql.Contains("SERVERPROPERTY('COLLATION')"))
            return Scalar(N(""), TokenWriter.CollationName);
        if (sql == "SELECT SCHEMA_NAME()")
            return Scalar(N(""), DefaultSchema);
        if (sql.Contains("FROM SYS.DATABASES"))
            return DatabaseProperty(sql);
        if (sql.Contains("FROM [SYS].[TYPES] AS [T]"))
            return Rows(new[] { N("schema_name"), N("type_name"), N("underlying_system_type"), I("max_length"), I("precision"), I("scale") },
                Array.Empty<object?[]>());
        if (sql.Contains("FROM [SYS].[SEQUENCES]"))
            return Rows(new[] { N("schema_name"), N("name") }, Array.Empty<object?[]>());

        var filter = TableFilter(statement);
        if (sql.Contains("FROM [SYS].[TABLES] AS [T]") && sql.Contains("AS [TYPE]"))
            return Rows(new[] { N("schema"), N("name"), N("comment"), N("type") },
                catalog.Tables.Where(filter).Select(t => new object?[] { t.Schema, t.Name, null, "table" }));
        if (sql.Contains("JOIN [SYS].[COLUMNS] AS [C]") && sql.Contains("[IS_IDENTITY]"))
            return SysColumns(filter);
        if (sql.Contains("FROM [SYS].[INDEXES] AS [I]"))
            return SysIndexes(filter);
        if (sql.Contains("FROM [SYS].[FOREIGN_KEYS] AS [F]"))
            return SysForeignKeys(filter);
        if (sql.Contains("FROM [SYS].[TRIGGERS] AS [TR]"))
            return Rows(new[] { N("table_schema"), N("table_name"), N("trigger_name") }, Array.Empty<object?[]>());
        return null;
    }

    private Result? InformationSchemaTables(string statement)
    {
        // FROM [db].INFORMATION_SCHEMA.TABLES names the catalog; only the logged-in one exists
        var named = Regex.Match(statement, @"\[((?:[^\]]|\]\])+)\]\s*\.\s*INFORMATION_SCHEMA", RegexOptions.IgnoreCase);
        if (named.Success && !IsDatabase(named.Groups[1].Value.Replace("]]", "]")))
            return null;
        var excluded = Literals(Regex.Match(statement, @"NOT\s+IN\s*\(([^)]*)\)", RegexOptions.IgnoreCase).Groups[1].Value);

        return Rows(new[] { N("CatalogName"), N("SchemaName"), N("TableViewName"), I("IsTable") },
            catalog.Tables.Where(t => !excluded.Contains(t.Name, StringComparer.OrdinalIgnoreCase))
                .Select(t => new object?[] { database, t.Schema, t.Name, 1 }));
    }

    private Result InformationSchemaColumns(Dictionary<string, object?> parameters)
    {
        string Parameter(string name) => parameters.GetValueOrDefault(name) as string ?? "";
        var tables = catalog.Tables.Where(t => IsDatabase(Parameter("@CatalogName"))
            && t.Schema.Equals(Parameter("@SchemaName"), StringComparison.OrdinalIgnoreCase)
            && t.Name.Equals(Parameter("@TableViewName"), StringComparison.OrdinalIgnoreCase));

        return Rows(new[] { N("ColumnName"), I("Position"), N("IsNullable"), N("DataType"), N("ColumnDefault"),
                I("CharacterMaximumLength"), T("NumericPrecision"), N("KeyType") },
            tables.SelectMany(t => t.Columns.Select(c => new object?[]
            {
                c.Name, c.Ordinal, c.Nullable ? "YES" : "NO", c.Type, null, c.CharacterMaximumLength,
                c.NumericPrecision, t.PrimaryKey.Contains(c.Name, StringComparer.OrdinalIgnoreCase) ? "PRIMARY KEY" : ""
            })));
    }

    private Result DatabaseProperty(string sql)
    {
        var name = Regex.Match(sql, @"WHERE NAME = N?'((?:[^']|'')*)'").Groups[1].Value.Replace("''", "'");
        bool exists = IsDatabase(name) || sql.Contains("NAME = DB_NAME()");
        return sql.Contains("COMPATIBILITY_LEVEL")
            ? Rows(new[] { T("compatibility_level") }, exists ? new[] { new object?[] { CompatibilityLevel } } : Array.Empty<object?[]>())
            : Rows(new[] { N("collation_name") }, exists ? new[] { new object?[] { TokenWriter.CollationName } } : Array.Empty<object?[]>());
    }

    /// <summary>The scaffolder's --schema and --table options as they appear in its filters.</summary>
    private static Func<Table, bool> TableFilter(string statement)
    {
        string List(string pattern) => Regex.Match(statement, pattern + @"\s+IN\s*\(([^)]*)\)", RegexOptions.IgnoreCase).Groups[1].Value;
        var schemas = Literals(List(@"SCHEMA_NAME\(\[t\]\.\[schema_id\]\)"));
        var names = Literals(List(@"\[t\]\.\[name\]"));
        var qualified = Literals(List(@"\+\s*\[t\]\.\[name\]\s*\)"));
        if (schemas.Count + names.Count + qualified.Count == 0)
            return _ => true;
        return t => schemas.Contains(t.Schema) || names.Contains(t.Name) || qualified.Contains($"{t.Schema}.{t.Name}");
    }

    private static List<string> Literals(string list) =>
        Regex.Matches(list, @"N?'((?:[^']|'')*)'").Select(m => m.Groups[1].Value.Replace("''", "'")).ToList();

    private IEnumerable<Table> Ordered(Func<Table, bool> filter) =>
        catalog.Tables.Where(filter).OrderBy(t => t.Schema, StringComparer.Ordinal).ThenBy(t => t.Name, StringComparer.Ordinal);

    private Result SysColumns(Func<Table, bool> filter) =>
        Rows(new[] { N("table_schema"), N("table_name"), N("column_name"), I("ordinal"), N("type_schema"), N("type_name"),
                I("max_length"), I("precision"), I("scale"), B("is_nullable"), B("is_identity"), N("default_sql"),
                N("computed_sql"), B("computed_is_persisted"), N("comment"), N("collation_name"), B("is_sparse") },
            Ordered(filter).SelectMany(t => t.Columns.Select(c => new object?[]
            {
                t.Schema, t.Name, c.Name, c.Ordinal, "sys", c.Type, c.MaxLength, c.SysPrecision, c.SysScale,
                c.Nullable, c.Identity, null, null, null, null,
                c.Type.Contains("char") || c.Type.EndsWith("text") ? TokenWriter.CollationName : null, false
            })));

    private Result SysIndexes(Func<Table, bool> filter) =>
        Rows(new[] { N("table_schema"), N("table_name"), N("index_name"), N("type_desc"), B("is_primary_key"),
                B("is_unique_constraint"), B("is_unique"), B("has_filter"), N("filter_definition"), T("fill_factor"),
                N("column_name"), B("is_descending_key"), B("is_included_column") },
            Ordered(filter).SelectMany(t => t.PrimaryKey.Select(column => new object?[]
            {
                t.Schema, t.Name, t.PrimaryKeyName, "CLUSTERED", true, false, true, false, null, 0, column, false, false
            })));

    private Result SysForeignKeys(Func<Table, bool> filter) =>
        Rows(new[] { N("table_schema"), N("table_name"), N("name"), N("principal_table_schema"), N("principal_table_name"),
                N("delete_referential_action_desc"), N("column_name"), N("referenced_column_name") },
            Ordered(filter).SelectMany(t => t.ForeignKeys.OrderBy(f => f.Name, StringComparer.Ordinal)
                .SelectMany(f => f.Columns.Select((column, i) => new object?[]
                {
                    t.Schema, t.Name, f.Name, f.PrincipalSchema, f.PrincipalTable, "NO_ACTION", column, f.PrincipalColumns[i]
                }))));
}
