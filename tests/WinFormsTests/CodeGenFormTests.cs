/*
 * Runs the WinForms module's CodeGenerator end to end. Each test writes a codegen.config and a
 * field sheet into its own folder, generates through a CodeGenForm, and checks the text of the
 * form's txtOutput box and the files written under code/ and config/. Regenerated files sit under
 * coderegen/ and custom files beside them, and a second run must keep hand-written text. One test
 * checks that the form saves the chosen config path in the registry and shows it again in a new
 * form.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using com.telriren.modelframework.modules.codegen;
using Xunit;

public class CodeGenFormTests : IDisposable
{
	// a fresh folder beside the test assembly, holding the configuration file and the output
	private readonly string folder;

	public CodeGenFormTests()
	{
		string baseDir = Path.GetDirectoryName(typeof(CodeGenFormTests).Assembly.Location);
		folder = Path.Combine(baseDir, "run-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		// fields.txt sits beside the test assembly and is copied so that tests may overwrite their
		// own copy.
		File.Copy(Path.Combine(baseDir, "fields.txt"), Path.Combine(folder, "fields.txt"));
		// Paths start with a backslash and are taken relative to this folder, which is why output
		// is later read from code/ and config/ here.
		File.WriteAllText(Path.Combine(folder, "codegen.config"),
			"<CODE_GENERATOR>" +
			"<TEMPLATE_DIR_PATH>\\..\\templates\\</TEMPLATE_DIR_PATH>" +
			"<FIELD_DATA_FILE_PATH_AND_NAME>\\fields.txt</FIELD_DATA_FILE_PATH_AND_NAME>" +
			"<GEN_CODE_DIR_PATH>\\code\\</GEN_CODE_DIR_PATH>" +
			"<GEN_CONFIG_DIR_PATH>\\config\\</GEN_CONFIG_DIR_PATH>" +
			"<GEN_CODE_PACKAGE>com.example.shop.model</GEN_CODE_PACKAGE>" +
			"<APP_VERSION>1.0</APP_VERSION><COPYRIGHT>(c) 2026</COPYRIGHT><COMPANY>Example</COMPANY>" +
			"</CODE_GENERATOR>");
	}

	public void Dispose()
	{
		Directory.Delete(folder, true);
	}

	private string ConfigPath
	{
		get { return Path.Combine(folder, "codegen.config"); }
	}

	private string Generate(string inConfigPath)
	{
		using (CodeGenForm form = new CodeGenForm())
		{
			// GenerateCode writes progress and error messages into the form's txtOutput box, which
			// is returned so tests can check messages as well as files.
			new CodeGenerator(inConfigPath).GenerateCode(form);
			return form.Controls["txtOutput"].Text;
		}
	}

	private string Read(string inRelativePath)
	{
		return File.ReadAllText(Path.Combine(folder, inRelativePath));
	}

	private static int Count(string inText, string inPart)
	{
		// Split yields one piece more than the occurrences: "a;b;c" split on ";" gives three
		// pieces, so two matches.
		return inText.Split(new string[] { inPart }, StringSplitOptions.None).Length - 1;
	}

	[Fact]
	public void GenerateWritesRegenAndCustomFilesFromTheSheet()
	{
		string output = Generate(ConfigPath);

		Assert.Contains("Statistics:", output);
		// The copied sheet yields two data objects.
		Assert.Contains("DataObject Count: 2", output);
		Assert.DoesNotContain("Exception Thrown", output);

		string customer = Read("code/coderegen/CustomerReGen.cs");
		Assert.Contains("public abstract class CustomerReGen : DataObject", customer);
		Assert.Contains("// <b>Persistence:</b>Read-write Persistent\n\t\t//\n\t\tprotected string name;", customer);
		Assert.Contains("// <b>Persistence:</b>Read-only Nonpersistent\n\t\t//\n\t\tprotected int id;", customer);
		Assert.Contains("public string Name", customer);
		Assert.Contains("ValidateAttribute(\"email\", value == null || value.Length <= 100 && value.IndexOf('@') > 0, value);", customer);
		Assert.Contains("return new IntPrimaryKey(Id);", customer);
		// a later equal field does not hide an earlier difference
		Assert.Contains("isEqual = isEqual && (\n\t\t\t\t(this.Name == null && theCustomer.Name == null) ||", customer);
		Assert.Contains("this.Name.Equals(theCustomer.Name));", customer);
		// read-write fields are set through their property, read-only ones through the data source
		string dataSource = Read("code/coderegen/factory/CustomerDbDataSourceReGen.cs");
		Assert.Contains("theCustomer.Name = inRow[inColumnIndex].ToString();", dataSource);
		Assert.Contains("SetReadOnlyDataObjectField(theCustomer, \"id\", Convert.ToInt32(inRow[inColumnIndex]));", dataSource);

		// the two-column key gets its own key classes
		Assert.Contains("public  OrderLineDbPrimaryKeyReGen(int inOrderId, int inLineNo)", Read("code/coderegen/factory/OrderLineDbPrimaryKeyReGen.cs"));
		Assert.Contains("public  OrderLinePrimaryKey(int inOrderId, int inLineNo):base( inOrderId,  inLineNo)", Read("code/factory/OrderLinePrimaryKey.cs"));
		Assert.Contains("public class Customer : CustomerReGen", Read("code/Customer.cs"));
		Assert.Contains("public virtual OrderLine FindOrderLine(int inOrderId, int inLineNo)", Read("code/coderegen/factory/OrderLineFactoryReGen.cs"));

		string sql = Read("config/coderegen/OrderLineDbDataSourceReGen.config");
		// The ? placeholders are positional, so the column order in each statement is part of what
		// is checked.
		Assert.Contains("<insertSql>insert into ORDER_LINE (QUANTITY, PRODUCT_ID, ORDER_ID, LINE_NO) values (?, ?, ?, ?)</insertSql>", sql);
		Assert.Contains("<updateSql>update ORDER_LINE set QUANTITY = ?, PRODUCT_ID = ? where ORDER_ID = ? and LINE_NO = ?</updateSql>", sql);
		Assert.Contains("<deleteSql>delete from ORDER_LINE where ORDER_ID = ? and LINE_NO = ?</deleteSql>", sql);
		Assert.Contains("ORDER_LINE.PRODUCT_ID = PRODUCT.ID", sql);
		Assert.Contains("<persistenceTables>ORDER_LINE</persistenceTables>", sql);
		Assert.Contains("ORDER_LINE.ORDER_ID = ? and ORDER_LINE.LINE_NO = ?</constraintFragment>", sql);
		// Customer's id is not inserted; the statement reads the new key back through @@IDENTITY.
		Assert.Contains("insert into CUSTOMER (NAME, EMAIL, ACTIVE) values (?, ?, ?);select @@IDENTITY;", Read("config/coderegen/CustomerDbDataSourceReGen.config"));
		Assert.True(File.Exists(Path.Combine(folder, "config/OrderLineDbDataSource.config")));
		// A single-column key gets no key class of its own; Customer uses IntPrimaryKey, as
		// checked above.
		Assert.False(File.Exists(Path.Combine(folder, "code/coderegen/factory/CustomerDbPrimaryKeyReGen.cs")));
	}

	[Fact]
	public void RegenerateKeepsHandWrittenTextAndCustomFiles()
	{
		Generate(ConfigPath);
		string regenPath = Path.Combine(folder, "code/coderegen/CustomerReGen.cs");
		string customPath = Path.Combine(folder, "code/Customer.cs");
		// Text placed before the Begin Generated Equals Method marker acts as a hand edit outside
		// the generated sections.
		File.WriteAllText(regenPath, File.ReadAllText(regenPath).Replace("\t\t// Begin Generated Equals Method", "\t\t// hand-written line\n\t\t// Begin Generated Equals Method"));
		File.WriteAllText(customPath, "// my own code\n");

		string output = Generate(ConfigPath);

		Assert.DoesNotContain("Exception Thrown", output);
		string regen = File.ReadAllText(regenPath);
		Assert.Contains("// hand-written line", regen);
		// Counts of one show that the second run replaced the generated sections instead of adding
		// copies beside them.
		Assert.Equal(1, Count(regen, "protected string name;"));
		Assert.Equal(1, Count(regen, "public override bool Equals"));
		Assert.Equal(2, Count(regen, "CODE_GENERATOR  Generated"));
		Assert.Equal(1, Count(Read("config/coderegen/CustomerDbDataSourceReGen.config"), "<insertSql>"));
		// The custom file keeps exactly what the user wrote.
		Assert.Equal("// my own code\n", File.ReadAllText(customPath));
	}

	[Fact]
	public void KeyOnlyTableGetsNoUpdateAndReadsBackItsIdentityByTableName()
	{
		// Rows are tab separated after a header row; both Tag fields are marked as key fields, so
		// no column is left to set and no updateSql should be written.
		File.WriteAllText(Path.Combine(folder, "fields.txt"), "header\n" +
			"TRUE\tTag\tid\tTag\tID\tint\tFALSE\t9\t\tR\tIDENTITY\tFALSE\tTRUE\n" +
			"TRUE\tTag\tcode\tTag\tCODE\tString\tFALSE\t10\t\tRW\tTRUE\tFALSE\tTRUE\n");

		Assert.DoesNotContain("Exception Thrown", Generate(ConfigPath));

		string sql = Read("config/coderegen/TagDbDataSourceReGen.config");
		Assert.DoesNotContain("updateSql", sql);
		Assert.Contains("<deleteSql>delete from Tag where ID = ? and CODE = ?</deleteSql>", sql);
		// The table name is compared upper-cased, so Tag matches "TAG".
		Assert.Contains("if (inSQLTableName.ToUpper().Equals(\"TAG\"))", Read("code/coderegen/factory/TagDbDataSourceReGen.cs"));
	}

	/// <summary>
	/// Each row breaks one sheet rule: no key field, a second table NOTE with no join field, and a
	/// size that is not a number.
	/// </summary>
	[Theory]
	[InlineData("TRUE\tCustomer\tid\tCUSTOMER\tID\tint\tFALSE\t9\t\tRW\tFALSE\tFALSE\tTRUE", "Must have at least one field defined as a primary key field.")]
	[InlineData("TRUE\tCustomer\tid\tCUSTOMER\tID\tint\tFALSE\t9\t\tRW\tTRUE\tFALSE\tTRUE\nTRUE\tCustomer\tnote\tNOTE\tTEXT\tString\tFALSE\t9\t\tRW\tFALSE\tFALSE\tTRUE", "The non-primary table NOTE must be joined by at least one field")]
	[InlineData("TRUE\tCustomer\tid\tCUSTOMER\tID\tint\tFALSE\tnine\t\tRW\tTRUE\tFALSE\tTRUE", "The size must be zero or larger and cannot be left empty.")]
	public void SheetErrorsAreShown(string inRows, string inMessage)
	{
		File.WriteAllText(Path.Combine(folder, "fields.txt"), "header\n" + inRows + "\n");

		Assert.Contains(inMessage, Generate(ConfigPath));
	}

	[Fact]
	public void MissingConfigurationFileIsShown()
	{
		// A missing config file is reported in the output box.
		string output = Generate(Path.Combine(folder, "missing.config"));

		Assert.Contains("FATAL ERROR.", output);
		Assert.Contains("cannot be found.", output);
	}

	[Fact]
	public void ConfigurationPathIsSavedAndRestoredAtLoad()
	{
		const string keyName = @"Software\TelriRen\MLF\CodeGenerator";
		// The current value is kept so that the finally block can put it back.
		RegistryKey before = Registry.LocalMachine.OpenSubKey(keyName);
		object savedPath = before == null ? null : before.GetValue("configPath");
		try
		{
			using (CodeGenForm form = new CodeGenForm())
			{
				Assert.False(form.Controls["btnGenerate"].Enabled);
				form.Controls["txtConfigPath"].Text = ConfigPath;
				// Entering a path enables Generate; this path is what the second form must show.
				Assert.True(form.Controls["btnGenerate"].Enabled);
			}
			// Mono's registry writes its file when the process ends; the next start reads that file
			Registry.LocalMachine.OpenSubKey(keyName).Flush();

			using (CodeGenForm form = new CodeGenForm())
			{
				// Showing the form runs its load step, and the saved path is expected only after
				// that.
				form.Show();
				Assert.Equal(ConfigPath, form.Controls["txtConfigPath"].Text);
				Assert.True(form.Controls["btnGenerate"].Enabled);
			}
		}
		finally
		{
			// the generator's next real start shows the path it had before this test
			RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName, true);
			// No earlier value means the test added it, so it is removed; the false argument keeps
			// DeleteValue from throwing if the value is already absent.
			if (savedPath == null)
				key.DeleteValue("configPath", false);
			else
				key.SetValue("configPath", savedPath);
			key.Flush();
		}
	}
}
