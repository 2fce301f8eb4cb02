/*
 * Presents a dialog that obtains a sample XML document from a registered schema, a database column
 * or a file, generates classes for it with xsd.exe and adds the results to the first project of
 * the open solution. On load the connection list is filled. Committing a connection builds vsConn
 * and fills the table and owner lists, and choosing an owner or a table then loads registered
 * schema names or XML columns. OK writes the chosen schema or document into the VSNETTEMPDIR
 * folder under the system temp path and records the paths in selectedXmlSchemaFile and
 * selectedXmlFile. GenerateClass then runs xsd.exe, first inferring a schema when only XML was
 * chosen. AddGeneratedFilesToProject copies the XML, the schemas and the class into a "Designer
 * XLinq" project folder, after addTestClass has appended template-based test code to the class
 * file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Threading;

//Data.Tools specific
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.GUI.Designers;
using IBM.Data.Tools.db2vcnui;

using Microsoft.VisualStudio.Shell.Interop;
using System.CodeDom.Compiler;
using System.Reflection;
using Microsoft.CSharp;
using Microsoft.VisualBasic;
using Microsoft.Xml.XMLGen;

namespace RenbeVio.XML
{
    public class OpenSourceForm : System.Windows.Forms.Form
    {
        #region Variables Declaration
        public ComboBox cmbXSROwner;
        public Button btnHelp;

        /// <summary>
        /// Records which source the user chose and whether a picked file was XML or a schema. It is
        /// a struct held in a field, so statements such as UserSelection.isNoAction = true change
        /// the form's own value, while code reading it from outside gets a copy.
        /// </summary>
        public _userSelection UserSelection;
        public Button btnDocFromFileBrowseFile;
        public string colname = "";
        public string tablename = "";
        internal IVsHierarchy selectedHierarchy;

        public ComboBox cmbConn;
        public Button btnNew;
        /// <summary>
        /// Working folder VSNETTEMPDIR under the system temp path. xsd.exe runs here and writes its
        /// schema and class output here, and documents taken from the registry or from a column are
        /// saved here too.
        /// </summary>
        string tempDir = Path.Combine(Path.GetTempPath(), "VSNETTEMPDIR");
        /// <summary>
        /// Same folder with a trailing separator, so file paths are built by plain concatenation,
        /// e.g. tempDirWithSeparator + "po.xml".
        /// </summary>
        string tempDirWithSeparator = Path.Combine(Path.GetTempPath(), "VSNETTEMPDIR") + Path.DirectorySeparatorChar;
        IVsSolution solution;
        /// <summary>
        /// Path of the schema to generate classes from; an empty string means none yet. It is set
        /// by the file picker, by TestFile, by FillDropBoxXSRObjectSchemaName, or by GenerateClass
        /// after inferring a schema from XML.
        /// </summary>
        public string selectedXmlSchemaFile = "";


        public ComboBox cmbXSRName;
        /// <summary>
        /// Connection built when the user commits a choice in cmbConn; every catalog query runs
        /// through it, and null means none has been made.
        /// </summary>
        public VSConnection vsConn;
        /// <summary>
        /// Distinct table schemas, kept unique by a unique column; see
        /// comboBox1_SelectionChangeCommitted.
        /// </summary>
        public DataTable dtOwners;
        public ComboBox cmbXMLCol;
        public ComboBox cmbtables;
        /// <summary>
        /// Path of the sample XML document; an empty string means none yet. The column, registry
        /// and schema paths all end by setting it, and AddGeneratedFilesToProject and addTestClass
        /// read it.
        /// </summary>
        public string selectedXmlFile = "";
        private Label label2;
        private Label label5;
        /// <summary>
        /// Table catalog of the current connection, with the schema in column 0 and the table name
        /// in column 1, stored in the same order as the cmbtables items.
        /// </summary>
        public DataTable dtTables;
        public EnvDTE._DTE DesignTimeEnvironment;
        /// <summary>
        /// Path of the class file produced by xsd.exe. GenerateClass sets it,
        /// AddGeneratedFilesToProject may redirect it to the temp folder, and addTestClass rewrites
        /// the file in place.
        /// </summary>
        public string generatedClass = "";
        /// <summary>
        /// Automation object of the solution hierarchy's root. Each lookup in GetActiveLanguage and
        /// AddGeneratedFilesToProject refreshes it, along with selectedHierarchy and solution.
        /// </summary>
        private object _dte;
        /// <summary>
        /// Hidden box holding the C# test template from the form resources. addTestClass also
        /// reuses it as a text buffer for the class file.
        /// </summary>
        public RichTextBox rtsample;
        private OpenFileDialog openFileDialog;
        private System.ComponentModel.IContainer components;
        private TextBox txtColName;
        private Label label1;
        private GroupBox groupBox1;
        public RadioButton rbtnUseRegXSR;
        private Label label4;
        private Label label3;
        public RadioButton rbtnUseDocInCol;
        public RadioButton rbtnUseDocFromFile;
        public TextBox txtFileName;
        private Button btnFileSelect;
        /// <summary>
        /// Hidden box holding the VB test template; addTestClass copies it into rtsample when the
        /// project language is VB.
        /// </summary>
        public RichTextBox vbSampleTextBox;
        private Button btnCancel;
        public Button btnOk;
        #endregion

        #region Constructor
        public OpenSourceForm()
        {
            InitializeComponent();
            // Starts with every flag false and every string null.
            this.UserSelection = new _userSelection();
            this.txtFileName.ReadOnly = true;
            this.cmbXSRName.Enabled = false;
            this.cmbXSROwner.Enabled = false;
            // An empty Tag gives btnOk_Click a non-null value to call ToString on.
            this.cmbXSROwner.Tag = "";

            label1.Text = CNLS.loadString("PROFILER3");
            label1.AccessibleName = CNLS.loadString("PROFILER3");
            label1.AccessibleDescription = CNLS.loadString("PROFILER3");
            label1.UseMnemonic = true;
            cmbConn.AccessibleName = CNLS.loadString("PROFILER3");
            cmbConn.AccessibleDescription = CNLS.loadString("PROFILER3");

            groupBox1.Text = CNLS.loadString("XML_SRC");

            rbtnUseDocFromFile.Text = CNLS.loadString("USE_DOC_FROM_FILE");
            rbtnUseDocFromFile.UseMnemonic = true;

            label3.Text = CNLS.loadString("XLIQ12");
            label3.UseMnemonic = true;
            label3.AccessibleName = CNLS.loadString("XLIQ12");
            label3.AccessibleDescription = CNLS.loadString("XLIQ12");
            cmbXSROwner.AccessibleName = CNLS.loadString("XLIQ12");
            cmbXSROwner.AccessibleDescription = CNLS.loadString("XLIQ12");

            label4.Text = CNLS.loadString("XSR_NAME");
            label4.AccessibleName = CNLS.loadString("XSR_NAME");
            label4.AccessibleDescription = CNLS.loadString("XSR_NAME");
            label4.UseMnemonic=true;
            cmbXSRName.AccessibleName = CNLS.loadString("XSR_NAME");
            cmbXSRName.AccessibleDescription = CNLS.loadString("XSR_NAME");

            txtFileName.AccessibleName = CNLS.loadString("USE_DOC_FROM_FILE");
            txtFileName.AccessibleDescription = CNLS.loadString("USE_DOC_FROM_FILE");

            label5.AccessibleName = CNLS.loadString("XLIQ10");
            label5.AccessibleDescription = CNLS.loadString("XLIQ10");
            label5.UseMnemonic = true;
            cmbtables.AccessibleName = CNLS.loadString("XLIQ10");
            cmbtables.AccessibleDescription = CNLS.loadString("XLIQ10");
            label2.AccessibleName = CNLS.loadString("XLIQ11");
            label2.AccessibleDescription = CNLS.loadString("XLIQ11");
            label2.UseMnemonic = true;
            cmbXMLCol.AccessibleName = CNLS.loadString("XLIQ11");
            cmbXMLCol.AccessibleDescription = CNLS.loadString("XLIQ11");

            rbtnUseDocInCol.Text = CNLS.loadString("USE_COL_SRC");
            this.rbtnUseRegXSR.Text = CNLS.loadString("XML_SRC_MSG2");
            btnOk.Text = CNLS.loadString("OK_BUTTON");
            btnCancel.Text = CNLS.loadString("CANCEL_BUTTON");
            btnHelp.Text = CNLS.loadString("HELP_BUTTON");

            try
            {
                // All generated files go under this folder. A failure to create it is ignored
                // here, so the later writes into it fail instead.
                if (!Directory.Exists(tempDir)) Directory.CreateDirectory(tempDir);
            }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region dte Project Support
        /// <summary>
        /// Flags filled by the dialog. selectedFromXSR, userXmlSchemaSchema, userXmlSchemaName,
        /// selectedDocumentFromColumn and fileName are set in btnOk_Click. isDocumentXML and
        /// isDocumentXMLSchema follow the file picker or TestFile, and isNoAction is set by Cancel.
        /// </summary>
        public struct _userSelection
        {
            public bool selectedFromXSR;
            public string userXmlSchemaName;
            public string userXmlSchemaSchema;
            public bool selectedDocumentFromColumn;
            public bool selectedDocumentFromFile;
            public string fileName;


            public bool isDocumentXML;
            public bool isDocumentXMLSchema;
            public bool isNoAction;

        }

        /// <summary>
        /// Returns "CS" or "VB", which GenerateClass passes to xsd.exe as /language and uses as the
        /// class file's extension. "CS" is returned whenever the IDE object, the solution hierarchy
        /// or its automation object is missing. As a side effect it refreshes solution,
        /// selectedHierarchy and _dte.
        /// </summary>
        string GetActiveLanguage()
        {
            string language = "CS";
            int retVal = -1;
            Guid nullGuid = Guid.Empty;

            if (DesignTimeEnvironment == null) return language;

            solution = MireRio.Instance.GetService<IVsSolution>();
            nullGuid = Guid.Empty;

            retVal = -1;
            // With an empty GUID, GetProjectOfGuid is used to reach the solution's own hierarchy,
            // whose root ExtObject is cast to EnvDTE.Solution below. A nonzero HRESULT (0 is S_OK)
            // or a null hierarchy keeps the default.
            retVal = solution.GetProjectOfGuid(ref nullGuid, out selectedHierarchy);

            if (selectedHierarchy == null) return language;
            if (retVal != 0) return language;
            selectedHierarchy.GetProperty(Microsoft.VisualStudio.VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ExtObject, out _dte);
            if (_dte == null) return language;

            EnvDTE.Solution sln = _dte as EnvDTE.Solution;

            EnvDTE.Projects prjs = sln.Projects;
            // EnvDTE collections are 1-based, so Item(1) is the first project in the solution. The
            // language is read from that project alone, whatever project is active in the IDE.
            EnvDTE.Project prjCSharpProject = prjs.Item(1);
            EnvDTE.ProjectItems projItems = prjCSharpProject.ProjectItems;
            foreach (EnvDTE.ProjectItem pitem in projItems)
            {
                foreach (EnvDTE.ProjectItem pi in pitem.ProjectItems)
                {
                    // Only items nested one level below the project's top-level items are
                    // inspected. A name containing ".cs" leaves only the inner loop, so scanning
                    // goes on with the next top-level item, while a ".vb" name returns "VB" at
                    // once. IndexOf matches anywhere in the name, so "app.csproj" also counts as
                    // ".cs".
                    int pos = pi.Name.IndexOf(".cs");
                    if (pos != -1)
                    {
                        language = "CS";
                        break;
                    }
                    pos = pi.Name.IndexOf(".vb");
                    if (pos != -1)
                    {
                        language = "VB";
                        return language;
                    }
                }
            }

            return language;
        }

        /// <summary>
        /// Add the sample xml, the schema files and the generated class to the active project
        /// </summary>
        private void AddGeneratedFilesToProject()
        {
            // Reaches the first project through the same hierarchy lookup as GetActiveLanguage. It
            // then copies each generated file into a "Designer XLinq" folder under the project
            // directory and adds it to the project. Each copy and add sits in its own try, so one
            // failure skips only that item. One such failure is a target file that already exists,
            // since File.Copy here does not overwrite.
            if (DesignTimeEnvironment == null) return;

            solution = MireRio.Instance.GetService<IVsSolution>();
            Guid nullGuid = Guid.Empty;

            int retVal = -1;
            retVal = solution.GetProjectOfGuid(ref nullGuid, out selectedHierarchy);
            if (selectedHierarchy == null) return;
            if (retVal != 0) return;
            selectedHierarchy.GetProperty(Microsoft.VisualStudio.VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ExtObject, out _dte);
            if (_dte == null) return;

            EnvDTE.Solution sln = _dte as EnvDTE.Solution;
            EnvDTE.Projects prjs = sln.Projects;
            EnvDTE.Project project = prjs.Item(1);
            EnvDTE.ProjectItems projItems = project.ProjectItems;

            try
            {
                // A failure here is ignored, for example when the folder already exists from an
                // earlier run, so that the files below are still added.
                projItems.AddFolder("Designer XLinq", "");
            }
            catch { }

            // The project directory is rebuilt from the project file path, e.g.
            // "C:\src\App\App.csproj" splits into C:, src, App and App.csproj. Every part but the
            // last is joined back, giving "C:\src\App\" and an outputDir of
            // "C:\src\App\bin\Debug".
            string[] pathParts = project.FullName.Split(new char[] { '\\', '/' });
            string projectDir = "";
            string outputDir = "";
            for (int i = 0; i < pathParts.Length - 1; i++)
            {
                projectDir = projectDir + pathParts[i] + "\\";
            }
            outputDir = projectDir + "bin\\Debug";

            if (File.Exists(selectedXmlFile))
            {
                FileInfo xmlInfo = new FileInfo(selectedXmlFile);
                try
                {
                    // The XML also goes into bin\Debug, because the test code inserted by
                    // addTestClass refers to it by bare file name.
                    File.Copy(selectedXmlFile, projectDir + "Designer XLinq\\" + xmlInfo.Name);
                    projItems.AddFromFile(projectDir + "Designer XLinq\\" + xmlInfo.Name);
                }
                catch { }
                try
                {
                    File.Copy(selectedXmlFile, outputDir + "\\" + xmlInfo.Name);
                }
                catch { }
            }

            if (File.Exists(selectedXmlSchemaFile))
            {
                try
                {
                    FileInfo xsdInfo = new FileInfo(selectedXmlSchemaFile);
                    File.Copy(selectedXmlSchemaFile, projectDir + "Designer XLinq\\" + xsdInfo.Name);
                    projItems.AddFromFile(projectDir + "Designer XLinq\\" + xsdInfo.Name);
                }
                catch { }

                // Schemas that the selected schema depends on are listed by DependentDocument.
                // Column 1 of each row is read as a file path and copied like the main schema, and
                // a null result is skipped.
                DataTable dependents = XmlSampleGenerator.DependentDocument(selectedXmlSchemaFile);
                if (dependents != null)
                {
                    for (int i = 0; i < dependents.Rows.Count; i++)
                    {
                        string dependentFile = dependents.Rows[i][1].ToString();
                        try
                        {
                            FileInfo depInfo = new FileInfo(dependentFile);
                            File.Copy(dependentFile, projectDir + "Designer XLinq\\" + depInfo.Name);
                            projItems.AddFromFile(projectDir + "Designer XLinq\\" + depInfo.Name);
                        }
                        catch { }
                    }
                }
            }

            if (File.Exists(generatedClass))
            {
                FileInfo classInfo = new FileInfo(generatedClass);
                // addTestClass appends the test code to generatedClass in place, so it must run
                // before the copy for the project to receive the extended file.
                addTestClass();
                try
                {
                    File.Copy(generatedClass, projectDir + "Designer XLinq\\" + classInfo.Name);
                    projItems.AddFromFile(projectDir + "Designer XLinq\\" + classInfo.Name);
                }
                catch { }
            }
            else
            {
                // xsd.exe writes into the temp folder, but generatedClass was derived from the
                // schema path. When the schema was picked elsewhere, e.g. C:\data\po.xsd giving
                // C:\data\po.cs, that file does not exist. The same file name is then looked up in
                // the temp folder, and generatedClass is updated so that addTestClass rewrites the
                // real file.
                FileInfo classInfo = new FileInfo(generatedClass);
                generatedClass = tempDirWithSeparator + classInfo.Name;
                if (File.Exists(generatedClass))
                {
                    try
                    {
                        addTestClass();
                    }
                    catch { }
                    try
                    {
                        File.Copy(generatedClass, projectDir + "Designer XLinq\\" + classInfo.Name);
                        projItems.AddFromFile(projectDir + "Designer XLinq\\" + classInfo.Name);
                    }
                    catch { }
                }
            }

            // Saves the project file so the new folder and items are written; failures are
            // ignored.
            try
            {
                project.Save(project.FullName);
            }
            catch { }
        }
        #endregion
     
             
        #region genterate Testclass
        /// <summary>
        /// Compiles generatedClass in memory with the C# or VB provider and reflects over the
        /// result to find a root type, a repeated child type and a simple-valued property. Those
        /// names are substituted into the sample template. The class file is then written back with
        /// extra imports and the completed test code appended.
        /// </summary>
        public void addTestClass()
        {
            string userCode = rtsample.Text;
            string lan = null;
            bool pass;

            try
            {
                // If language detection throws, "CSharp" is used; it does not equal "VB", so the
                // switch and the later checks take the C# path.
                lan = GetActiveLanguage();
            }
            catch
            {
                lan = "CSharp";
            }

            CodeDomProvider codeProvider = null;

            // For VB the template comes from vbSampleTextBox. It is copied into rtsample and also
            // becomes userCode, which replaces the C# template read above.
            switch (lan.ToUpper())
            {
                case "VB":
                    rtsample.Text = vbSampleTextBox.Text;
                    userCode = rtsample.Text;
                    codeProvider = new VBCodeProvider();
                    rtsample.Text = vbSampleTextBox.Text;
                    break;
                default:
                    codeProvider = new CSharpCodeProvider();
                    break;
            }

            // The assembly is built only so its types can be inspected through reflection. It is
            // compiled as a library in memory with no debug information, and only mscorlib, System
            // and System.Xml are referenced, so the generated class has to compile against just
            // these.
            CompilerParameters cp = new CompilerParameters();

            cp.CompilerOptions = "/target:library /optimize";
            cp.GenerateExecutable = false;
            cp.GenerateInMemory = true;
            cp.IncludeDebugInformation = false;
            cp.ReferencedAssemblies.Add("mscorlib.dll");
            cp.ReferencedAssemblies.Add("System.dll");
            cp.ReferencedAssemblies.Add("System.Xml.dll");


            CompilerResults cr = codeProvider.CompileAssemblyFromFile(cp, new string[] { generatedClass });

            Assembly assembly1 = cr.CompiledAssembly;

            String ClassName = "";
            // The root class is taken by its position in GetTypes, index 0 for C# and index 5 for
            // VB. ClassName holds the full type name, which is used both for type lookups and in
            // the template.
            if (lan.ToUpper() == "VB")
                ClassName = assembly1.GetTypes().GetValue(5).ToString();
            else
                ClassName = assembly1.GetTypes().GetValue(0).ToString();

            //Create new instance of schema class using assembly creater
            MethodInfo[] mis = assembly1.GetType(ClassName).GetMethods();
            String returnType;
            String ElementName = "";
            String des = "";
           
            pass = false;
            int i = 0;

            //Finding Root class
            while (i < mis.Length && !pass)
            {
                // Looks for the first public method of the root type whose return type name
                // contains "[]", that is, the getter of an array property. Its element type, e.g.
                // "orderItem" from "orderItem[]", becomes ClassName. des ends up as the method
                // name without "get_", e.g. "get_item" gives "item".
                MethodInfo mi = mis.GetValue(i) as MethodInfo;
                returnType = mi.ReturnType.ToString();
                if (returnType.IndexOf("[]") > -1)
                {
                    ClassName = returnType.Replace("[]", "");
                    des = mi.Name.Replace("Field", "");
                    des = mi.Name.Replace("get_", "");

                    MethodInfo[] mis1 = assembly1.GetType(ClassName).GetMethods(); int tj = 0;
                    while (tj < mis1.Length)
                    {
                        MethodInfo mi1 = mis1.GetValue(tj) as MethodInfo;
                        returnType = mi1.ReturnType.ToString();
                        // This is a substring test on the lower-cased return type name.
                        // "System.String" matches "string", "System.Int32" and "System.Int64"
                        // match "int", and "System.Decimal" matches "dec". The first match sets
                        // ElementName, with a leading "get_" removed (e.g. "get_price" gives
                        // "price"), and pass = true ends both loops.
                        if (returnType.ToLower().IndexOf("string") > -1 || returnType.ToLower().IndexOf("int") > -1 || returnType.ToLower().IndexOf("long") > -1 || returnType.ToLower().IndexOf("float") > -1 || returnType.ToLower().IndexOf("dec") > -1)
                        {
                            ElementName = mi1.Name; int j1 = ElementName.IndexOf("get_"); if (j1 == 0)
                                ElementName = ElementName.Substring(4, ElementName.Length - 4);
                            pass = true;
                            break;
                        }
                        tj++;
                    }
                }
                i++;
            }

            // If no array property has a simple-valued member, the root type's own methods are
            // scanned with the same test for ElementName. pass stays false, which selects the
            // Elements()-based rewrite below. If nothing matches, ElementName stays empty.
            if (!pass)
            {
                int ik = 0;
                while (ik < mis.Length)
                {
                    MethodInfo mi1 = mis.GetValue(ik) as MethodInfo;
                    returnType = mi1.ReturnType.ToString();
                    if (returnType.ToLower().IndexOf("string") > -1 || returnType.ToLower().IndexOf("int") > -1 || returnType.ToLower().IndexOf("long") > -1 || returnType.ToLower().IndexOf("float") > -1 || returnType.ToLower().IndexOf("dec") > -1)
                    {
                        ElementName = mi1.Name; int j1 = ElementName.IndexOf("get_");
                        if (j1 == 0)
                            ElementName = ElementName.Substring(4, ElementName.Length - 4);
                        pass = false;
                        break;
                    }
                    ik++;
                }
            }

            FileInfo xmlInfo = new FileInfo(selectedXmlFile);
            // The template's "SUPPLIER.xml" becomes the bare file name of selectedXmlFile, e.g.
            // "C:\tmp\po.xml" gives "po.xml".
            userCode = userCode.Replace("SUPPLIER.xml", xmlInfo.Name);
            if (des.Trim().Length == 0)
                des = ClassName;

            //Replace instant of schema class
            userCode = userCode.Replace("IBMExtensionDefinition", ClassName);
            userCode = userCode.Replace("<name>", ElementName);
            userCode = userCode.Replace("< name>", ElementName);

            // When a repeated child was found, "%DES%" is filled with the array property name.
            // Otherwise there is no named repeated element to query, so the descendant query
            // becomes Elements(), each "Element(" becomes "Elements(", and ".Value" reads become
            // ToString().
            if (pass == true)
            {
                userCode = userCode.Replace("%DES%", des);
            }
            else
            {
                userCode = userCode.Replace("Descendants(\"%DES%\")", "Elements()");
                userCode = userCode.Replace("Element(", "Elements(");
                userCode = userCode.Replace(").Value", ").ToString()");
            }

            // Names the test class after the type, e.g. ClassName "orderItem" turns "TestXLinq"
            // into "TestorderItemXLinq".
            userCode = userCode.Replace("TestXLinq", "Test" + ClassName + "XLinq");
            // rtsample is reused as a buffer. It is loaded with the generated class, gets the
            // extra imports and then the test code, and is saved back over the same file. The test
            // class therefore ends up in the generated source file. The file is read and written
            // as UTF-8, as xsd.exe writes it, so that text that is not ASCII stays.
            rtsample.Text = File.ReadAllText(generatedClass);
            string useCode = "";
            // The System.Xml.Serialization import in the class file is replaced by a block that
            // begins with that same import. The original line is therefore kept and the namespaces
            // the test code needs follow it. If the file has no such import, no imports are added.
            if (lan == "VB")
            {
                useCode = "Imports System.Xml.Serialization\n";
                useCode += "Imports System.Collections.Specialized\n";
                useCode += "Imports System.Reflection\n";
                useCode += "Imports System.Linq\n";
                useCode += "Imports System.Xml.Linq\n";
                useCode += "Imports System.IO\n";
                useCode += "Imports System.Globalization\n";
                rtsample.Text = rtsample.Text.Replace("Imports System.Xml.Serialization", useCode);
            }
            else
            {
                useCode = "using System.Xml.Serialization;\n";
                useCode +="using System.Linq;\n";
                useCode += "using System.Collections.Generic;\n";
                useCode += "using System.ComponentModel;\n";
                useCode += "using System.Data;\n";

                rtsample.Text = rtsample.Text.Replace("using System.Xml.Serialization;", useCode);
            }
            rtsample.Text = rtsample.Text + userCode;           
            File.WriteAllText(generatedClass, rtsample.Text, Encoding.UTF8);
            System.Windows.Forms.Application.DoEvents();
            Thread.Sleep(4000);
        }
        #endregion

        #region GenerateClass
        /// <summary>
        /// Finds xsd.exe from the IDE's Version string and runs it up to twice. The first run
        /// infers a schema when only an XML document was chosen; the second uses /classes to emit
        /// source in the project's language. An unrecognized version returns without generating
        /// anything, and "9.0" is assumed when reading Version throws.
        /// </summary>
        private void GenerateClass()
        {
            string version = null;
            string xsd; string cPath; string cmp;
            try
            {
                version = DesignTimeEnvironment.Version;
            }
            catch
            {
                version = "9.0";
            }
            cPath = null;
            xsd = null;
            if (version == null)
                return;

            // For "9.0", xsd.exe is looked for under the Program Files folder chosen by
            // GetMicrosoftFrameworkFolder.
            if (version == "9.0")
            {
                xsd = GetMicrosoftFrameworkFolder() + @"\Microsoft SDKs\Windows\v6.0A\bin\xsd.exe";
            }
            else if (version == "8.0")
            {
                // For "8.0" and "10.0" the InstallDir registry value is read. Registry.GetValue
                // gives null for a missing key, which becomes "". A trailing backslash is trimmed
                // and "\Common7\IDE" is removed to reach the install root, e.g. "X\Common7\IDE\"
                // becomes "X", to which "\SDK\v2.0\Bin\xsd.exe" is appended.
                cmp = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\VisualStudio\8.0", "InstallDir", "");
                if (cmp == null)
                    cmp = "";
                cmp = cmp.Trim();
                if (cmp.EndsWith("\\"))
                    cmp = cmp.Substring(0, cmp.Length - 1);
                cmp = cmp.Replace(@"\Common7\IDE", "");
                cPath = cmp;
                xsd = cPath + @"\SDK\v2.0\Bin\xsd.exe";
            }
            else if (version == "10.0")
            {
                cmp = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\VisualStudio\10.0", "InstallDir", "");
                if (cmp == null)
                    cmp = "";
                cmp = cmp.Trim();
                if (cmp.EndsWith("\\"))
                    cmp = cmp.Substring(0, cmp.Length - 1);
                cmp = cmp.Replace(@"\Common7\IDE", "");
                cPath = cmp;
                xsd = cPath + @"\SDK\v3.5\Bin\xsd.exe";
            }
            else
            {
                return;
            }

            if (selectedXmlSchemaFile == "")
            {
                // With no file picked either (the picker cancelled) there is nothing to generate.
                if (selectedXmlFile == "")
                    return;
                // Run on an XML file, xsd.exe infers a schema and writes it to the output folder
                // under the XML's base name. The schema path is therefore rebuilt from the temp
                // folder and the file name, e.g. C:\data\po.xml gives <temp>\VSNETTEMPDIR\po.xsd.
                ExcecuteProcess(xsd, "\"" + selectedXmlFile + "\"" + " /outputdir:" + tempDirWithSeparator, true);
                FileInfo f = new FileInfo(selectedXmlFile);
                String name = f.Name;
                name = tempDirWithSeparator + name;

                selectedXmlSchemaFile = name.Replace(".xml", ".xsd");
            }

            string lang = GetActiveLanguage();

            // Paths are quoted so that spaces survive, and /language receives "CS" or "VB" from
            // GetActiveLanguage.
            ExcecuteProcess(xsd, "\"" + selectedXmlSchemaFile + "\"" + " /classes /language:" + lang + " /outputdir:" + tempDirWithSeparator, true);

            // The class file name copies the schema path with the extension replaced by the
            // lower-cased language code, e.g. po.xsd gives po.cs. AddGeneratedFilesToProject
            // switches to the temp folder when xsd.exe did not write to this path.
            generatedClass = selectedXmlSchemaFile.Replace(".xsd", @"." + lang.ToLower());
            AddGeneratedFilesToProject();
        }

        #endregion

        #region ClientSupport
        /// <summary>
        /// Returns the 32-bit Program Files folder. A 64-bit process (IntPtr.Size 8) and a 32-bit
        /// process on a 64-bit system (PROCESSOR_ARCHITEW6432 set) both get ProgramFiles(x86). Only
        /// a 32-bit process on a 32-bit system reads ProgramFiles.
        /// </summary>
        private string GetMicrosoftFrameworkFolder()
        {
            if (8 == IntPtr.Size) { return Environment.GetEnvironmentVariable("ProgramFiles(x86)"); }
            //This environment variable can not be be read by app running in WOW64 mode
            if (String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")))
            { return Environment.GetEnvironmentVariable("ProgramFiles"); }
            return Environment.GetEnvironmentVariable("ProgramFiles(x86)");

        }

        /// <summary>
        /// Runs a tool with no window in the temp folder and waits for it to exit. When showOutput
        /// is true, non-blank standard output goes to the IDE's output window. Any exception, such
        /// as a missing executable, is swallowed, so callers notice only that the expected output
        /// files are absent.
        /// </summary>
        private void ExcecuteProcess(string strFilename, string args, bool showOutput)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo();
                string strProcessName = strFilename;
                // Standard output can only be redirected when UseShellExecute is false.
                psi.UseShellExecute = false;
                psi.ErrorDialog = false;
                psi.FileName = strProcessName;
                psi.Arguments = args;
                psi.CreateNoWindow = true;
                psi.RedirectStandardOutput = true;
                psi.WorkingDirectory = tempDirWithSeparator;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                Process proc = Process.Start(psi);
                // Output is read to the end before WaitForExit, so the tool cannot block on a full
                // output pipe while this thread waits for it.
                string output =  proc.StandardOutput.ReadToEnd() + "";

                if (showOutput == true)
                {
                    if (output.Trim().Length > 0)
                        IBM.Data.Tools.Provider.Package.Common.VSServiceProvider.OutputManagerInst.AddMessage(output + "\n");
                }
                Console.ReadLine();
                proc.WaitForExit();
            }
            catch
            {
            }

        }
        #endregion

        #region ODBCDROPDOWN and xml schema files methods
        /// <summary>
        ///repopulate connection dropdown everytime it is clicked,any new connection will be shown
        /// </summary>
        private void ViewODBC()
        {
            // Rebuilds the connection list from the IDE's Data Explorer, keeping only connections
            // whose provider is one of the names in onlyShowForIDProvider. SelectedIndex -1 leaves
            // nothing chosen. The user must then pick an entry, which raises
            // SelectionChangeCommitted and loads the tables and owners.
            this.cmbConn.Items.Clear();
            List<string> dsns;
            Microsoft.VisualStudio.Data.DataExplorerConnectionManager cm = null;
            Microsoft.VisualStudio.Data.DataProviderManager dm = null;
            cm = MireRio.Instance.GetService<Microsoft.VisualStudio.Data.DataExplorerConnectionManager>();
            dm = MireRio.Instance.GetService<Microsoft.VisualStudio.Data.DataProviderManager>();
            String[] onlyShowForIDProvider = { "IBM.Data.DB2", "IBM.Data.Informix" };
            
            if (MVSDataHelpers.GetAllConnectionNames(cm, dm, onlyShowForIDProvider, out dsns))
            {
                foreach (string name in dsns)
                {
                    this.cmbConn.Items.Add(name);
                }
            }
            //to fix issue if no connections
            try
            {
                this.cmbConn.SelectedIndex = -1;
            }
            catch { }
        }

        /// <summary>
        /// Reload the connection dropdown after a new connection was added
        /// </summary>
        private void RefreshConnectionList()
        {
            // Unlike ViewODBC, this filters by a single provider name and selects the first entry.
            // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so tables and
            // owners are reloaded only once the user commits a choice. With an empty list the
            // assignment throws and the exception is ignored.
            this.cmbConn.Items.Clear();
            List<string> dsns;
            Microsoft.VisualStudio.Data.DataExplorerConnectionManager cm = MireRio.Instance.GetService<Microsoft.VisualStudio.Data.DataExplorerConnectionManager>();
            Microsoft.VisualStudio.Data.DataProviderManager dm = MireRio.Instance.GetService<Microsoft.VisualStudio.Data.DataProviderManager>();

            if (MVSDataHelpers.GetAllConnectionNames(cm, dm, "IBM.Data.DB2", out dsns))
            {
                foreach (string name in dsns)
                {
                    this.cmbConn.Items.Add(name);
                }
            }
            try
            {
                this.cmbConn.SelectedIndex = 0;
            }
            catch { }
        }

        /// <summary>
        /// Runs when the user commits a connection. It clears the lists that belong to the previous
        /// connection and looks up the connection string for the chosen name. It then builds vsConn
        /// and fills cmbtables and cmbXSROwner from the table catalog. The null checks below stop
        /// quietly when no usable connection was built.
        /// </summary>
        public void comboBox1_SelectionChangeCommitted(object sender, EventArgs e)
        {
            String connXML=null;
            Microsoft.VisualStudio.Data.DataExplorerConnectionManager cm = null;
            Microsoft.VisualStudio.Data.DataConnectionFactory dcf = null;
           
            try
            {
                cmbXSROwner.Items.Clear();
                cmbXSROwner.Text = "";
                cmbXSRName.Items.Clear();
                cmbXSRName.Text = "";
                cmbtables.Items.Clear();
                cmbXMLCol.Items.Clear();

                if (connXML == null)
                {
                    cm = MireRio.Instance.GetService<Microsoft.VisualStudio.Data.DataExplorerConnectionManager>();
                    MireRio.Instance.GetService<Microsoft.VisualStudio.Data.DataProviderManager>();
                    dcf = (Microsoft.VisualStudio.Data.DataConnectionFactory)IBM.Data.Tools.Provider.Package.Common.VSServiceProvider.GetService(typeof(Microsoft.VisualStudio.Data.DataConnectionFactory).GUID);
                    try
                    {
                        // If no item is selected, SelectedItem is null; the exception is caught
                        // and connXML stays null.
                        MVSDataHelpers.GetConnectionXml(dcf, cm, cmbConn.SelectedItem.ToString(), ref connXML);
                    }
                    catch { }
                }

                vsConn = new VSProviderFactory().CreateConnectionFromConnStr(connXML, "IBM.Data.DB2");
            }
            catch
            { }

            if (vsConn == null)
            {
                return;
            }
            if (vsConn.DataConn == null)
            {
                return;
            }
            if (vsConn.DataConn.VsConnInst == null)
            {
                return;
            }

            try
            {
                dtTables = vsConn.TablesFolderProvider.GetDataTableDbObject();

                dtOwners = new DataTable();

                System.Data.DataColumn colx = new System.Data.DataColumn();
                // The owner table has one unique column, so adding an owner that is already
                // present throws. The catch below then skips only the owner-combo entry for that
                // row, which lists each schema once. For example, tables in SALES, SALES and HR
                // give the owners SALES and HR.
                colx.Unique = true;
                dtOwners.Columns.Add(colx);

                for (int i = 0; i < dtTables.Rows.Count; i++)
                {
                    try
                    {
                        // Each entry reads "NAME (SCHEMA)", e.g. "ORDERS (SALES)". It is added
                        // before any step that can throw, so cmbtables.SelectedIndex stays a row
                        // index into dtTables. cmbtables_SelectionChangeCommitted and
                        // GenXmlFromColumn rely on that.
                        this.cmbtables.Items.Add(dtTables.Rows[i][1].ToString() + " (" + dtTables.Rows[i][0].ToString() + ")");
                        DataRow nr = dtOwners.NewRow();
                        nr[0] = dtTables.Rows[i][0].ToString();
                        dtOwners.Rows.Add(nr);
                        cmbXSROwner.Items.Add(dtTables.Rows[i][0].ToString());

                    }
                    catch { }
                }

                // For the platform name "OS390" the owner list is replaced by the single entry
                // "SYSXSR".
                if (vsConn != null && vsConn.DataConn != null && vsConn.DataConn.DbPlatformName != null && vsConn.DataConn.DbPlatformName.ToUpper() == "OS390")
                {
                    cmbXSROwner.Items.Clear();
                    cmbXSROwner.Items.Add("SYSXSR");
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Error");
                return;
            }
        }

        /// <summary>
        /// Fetches the stored component of a registered schema object.
        /// FillDropBoxXSRObjectSchemaName reads the result's first column as a byte array. For
        /// "OS390" and "AS400" the object and component catalogs are joined on the object name
        /// alone, so xschema is not used. Other platforms match both schema and name. Errors are
        /// shown in a message box and null is returned.
        /// </summary>
        DataTable SearchxsrName(string xschema, string xsrobj)
        {
            string strSQL = null;
            DataTable dt = null;

            if (vsConn == null)
            {
                System.Windows.Forms.MessageBox.Show("Connection is null");
                return null;
            }
            //Search XSR Name from XSROBJECTS table for selected Schema
            try
            {
                // The connection is opened only when needed and is left open for later queries.
                if (vsConn.DbConnectionInst.State != System.Data.ConnectionState.Open)
                    vsConn.DbConnectionInst.Open();

                string platform = null;
                if (vsConn.DataConn != null && vsConn.DataConn.DbPlatformName != null)
                    platform = vsConn.DataConn.DbPlatformName.ToUpper();

                if (platform == "OS390")
                {
                    strSQL = "select s1.component from sysibm.xsrObjectcomponents s1, SYSIBM.XSROBJECTS s2 where s1.XSRCOMPONENTID = s2. XSROBJECTID and s2.XSROBJECTNAME='" + EscapeSqlLiteral(xsrobj) + "'";
                }
                else if (platform == "AS400")
                {
                    strSQL = "select s1.component from QSYS2.xsrObjectcomponents s1, QSYS2.XSROBJECTS s2 where s1.XSRCOMPONENTID = s2. XSROBJECTID and s2.XSROBJECTNAME='" + EscapeSqlLiteral(xsrobj) + "'";
                }
                else
                    strSQL = "select component from syscat.xsrObjectcomponents where ObjectSchema='" + EscapeSqlLiteral(xschema) + "' and objectname='" + EscapeSqlLiteral(xsrobj) + "'";

                VSCommand myvcmd = vsConn.CreateCommand(strSQL, CommandType.Text);

                dt = myvcmd.GetDataTable(VSTransactionOption.BeginTransaction);

            }
            catch (VSCommandException vscex)
            {
                System.Windows.Forms.MessageBox.Show(vscex.Message, CNLS.loadString("DATA_VIEW_ERROR"));
                return null;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, CNLS.loadString("DATA_VIEW_ERROR"));
                return null;
            }
            return dt;

        }

        public void LoadSchemaDropDown(string connectionXML)
        {
        }

        #endregion
       
        #region custom methods

        /// <summary>
        /// Double single quotes so a value can be used inside an SQL string literal
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote, e.g. O'Brien becomes O''Brien, so the value forms one
            // literal inside the quoted SQL built by the callers; null is returned unchanged.
            if (value == null)
                return value;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// to find filter condition based on all tables
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="Col"></param>
        /// <returns></returns>
        private string GetTablesFilterCondition(VSConnection  connection, string Col)
        {
            // Finds the first filter row whose column 1 is exactly "XmlSchemas" and turns its
            // column 2 pattern into a prefix match. For example, pattern PO with Col
            // SYSIBM.XSROBJECTS.XSROBJECTNAME gives " AND (SYSIBM.XSROBJECTS.XSROBJECTNAME LIKE
            // 'PO%')". No filter information or no such row gives "".
            string sql, temp;
            sql = "";
            temp = "";
            if (connection.ConnFilterInfo == null)
                return "";

            foreach (DataRow dr in connection.ConnFilterInfo.FolderOptions.Tables[0].Rows)
            {
                if (String.Compare(dr[1].ToString(), "XmlSchemas")==0)
                {
                    temp = SQLIdentifierFormatter.FormatModelIdentifier(dr[2].ToString());
                    break;
                }
            }
            if (temp.Trim().Length > 0)
                sql = " AND (" + Col + " LIKE '" + EscapeSqlLiteral(temp) + "%')";
            return sql;
        }
        /// <summary>
        /// find filter condition based on all filter provided in connection 
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="Col"></param>
        /// <returns></returns>
        private string GetFolderFilterCondition(VSConnection connection, String Col)
        {
            // Turns the connection's schema filter into an OR of prefix matches, one for each
            // whitespace-separated entry. For example, "SALES  HR" gives "AND (Col LIKE 'SALES%'
            // OR Col LIKE 'HR%')", with the empty entry from the double space skipped. A missing
            // or blank filter gives "".
            string[] filters; string sql, filter;
            sql = ""; filter = "";
            //If filter is specified for this folder
            if (connection.ConnFilterInfo != null)
            {
                if (connection.ConnFilterInfo.SchemaFilter!=null)
                {
                    if (connection.ConnFilterInfo.SchemaFilter.Trim().Length != 0)
                    {
                        //Multi filters are seperated with space
                        filters = connection.ConnFilterInfo.SchemaFilter.Split();
                        if (filters == null)
                            return "";
                        sql = "AND (";
                        for (int i = 0; i < filters.Length; i++)
                        {
                            if (filters[i].ToString().Length > 0)
                            {
                                filter += Col + " LIKE '" + EscapeSqlLiteral(filters[i]) + "%' OR ";
                            }
                        }
                        // Removes the trailing " OR ", which is four characters. The filter text
                        // is non-blank after Trim, so at least one entry is non-empty and filter
                        // is never empty at this point.
                        filter = filter.Substring(0, filter.Length - 4);
                        sql += filter + ")";
                        return sql;
                    }
                    return "";

                }

            }
            return "";


        }
        /// <summary>
        /// Display the selected schema 
        /// </summary>
        /// <param name="owner"></param>
        private void LoadXSRNames(string owner)
        {
            // Fills cmbXSRName with registered schema names. "OS390" and "AS400" query their own
            // catalogs, keep hierarchy rows with HTYPE 'P' and narrow the results by the
            // connection's name and schema filters, not by owner. Other platforms filter by owner
            // and also require STATUS 'C' and OBJECTTYPE 'S'. Names are read through the
            // "XmlSchemaName" alias for the first two and from column 0 otherwise.
            DataTable dtData = null;
            bool isOS390 = false;
            bool isAS400 = false;

            cmbXSRName.Items.Clear();
            cmbXSRName.Text = "";

            if (vsConn == null)
            {
                System.Windows.Forms.MessageBox.Show("Connection is null");
                return;
            }

            try
            {
                String strSQLx = "";

                if (vsConn.DataConn.DbPlatformName.ToUpper() == "OS390")
                {
                    isOS390 = true;
                    strSQLx = "SELECT SYSIBM.XSROBJECTS.XSROBJECTID as SqlIdentifier ,SYSIBM.XSROBJECTS.XSROBJECTNAME as XmlSchemaName, SYSIBM.XSROBJECTS.XSROBJECTSCHEMA as RelationalSchemaName,SYSIBM.XSROBJECTS.STATUS as Status  "; 
                    strSQLx = strSQLx + " FROM SYSIBM.XSROBJECTCOMPONENTS, SYSIBM.XSROBJECTHIERARCHIES, SYSIBM.XSROBJECTS "; 
                    strSQLx = strSQLx + " WHERE SYSIBM.XSROBJECTCOMPONENTS.XSRCOMPONENTID = SYSIBM.XSROBJECTHIERARCHIES.XSRCOMPONENTID AND "; 
                    strSQLx = strSQLx + " SYSIBM.XSROBJECTHIERARCHIES.XSROBJECTID = SYSIBM.XSROBJECTS.XSROBJECTID AND "; 
                    strSQLx = strSQLx + " (SYSIBM.XSROBJECTHIERARCHIES.HTYPE = 'P')" ; 
                    strSQLx = strSQLx + this.GetTablesFilterCondition(vsConn, "SYSIBM.XSROBJECTS.XSROBJECTNAME") ; 
                    strSQLx = strSQLx + this.GetFolderFilterCondition(vsConn, "SYSIBM.XSROBJECTS.XSROBJECTSCHEMA") ; 
                }
                else if (vsConn.DataConn.DbPlatformName.ToUpper() == "AS400")
                {
                    isAS400 = true;
                    strSQLx = "SELECT QSYS2.XSROBJECTS.XSROBJECTID as SqlIdentifier ,QSYS2.XSROBJECTS.XSROBJECTNAME as XmlSchemaName, QSYS2.XSROBJECTS.XSROBJECTSCHEMA as RelationalSchemaName,QSYS2.XSROBJECTS.STATUS as Status  ";
                    strSQLx = strSQLx + " FROM QSYS2.XSROBJECTCOMPONENTS, QSYS2.XSROBJECTHIERARCHIES, QSYS2.XSROBJECTS "; 
                    strSQLx = strSQLx + " WHERE QSYS2.XSROBJECTCOMPONENTS.XSRCOMPONENTID = QSYS2.XSROBJECTHIERARCHIES.XSRCOMPONENTID AND "; 
                    strSQLx = strSQLx + " QSYS2.XSROBJECTHIERARCHIES.XSROBJECTID = QSYS2.XSROBJECTS.XSROBJECTID AND "; 
                    strSQLx = strSQLx + " (QSYS2.XSROBJECTHIERARCHIES.HTYPE = 'P')";
                    strSQLx = strSQLx + this.GetTablesFilterCondition(vsConn, "QSYS2.XSROBJECTS.XSROBJECTNAME");
                    strSQLx = strSQLx + this.GetFolderFilterCondition(vsConn, "QSYS2.XSROBJECTS.XSROBJECTSCHEMA");
                }
                else
                {
                    strSQLx = "SELECT   SYSIBM.SYSXSROBJECTS.XSROBJECTNAME xsrobjectname, SYSIBM.SYSXSROBJECTS.XSROBJECTID as XSRObjectId FROM  SYSIBM.SYSXSROBJECTHIERARCHIES, SYSIBM.SYSXSROBJECTS WHERE   SYSIBM.SYSXSROBJECTHIERARCHIES.XSROBJECTID = SYSIBM.SYSXSROBJECTS.XSROBJECTID AND                          (SYSIBM.SYSXSROBJECTHIERARCHIES.HTYPE = 'P') AND (SYSIBM.SYSXSROBJECTS.STATUS = 'C') AND (SYSIBM.SYSXSROBJECTS.OBJECTTYPE = 'S') and SYSIBM.SYSXSROBJECTS.XSROBJECTSCHEMA ='" + EscapeSqlLiteral(owner) + "'";
                }

                VSCommand myvcmd = vsConn.CreateCommand(strSQLx, CommandType.Text);

                dtData = myvcmd.GetDataTable(VSTransactionOption.BeginTransaction);
            }
            catch (VSCommandException vscex)
            {
                System.Windows.Forms.MessageBox.Show(vscex.Message, CNLS.loadString("DATA_VIEW_ERROR"));
                return;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, CNLS.loadString("DATA_VIEW_ERROR"));
                return;
            }

            if (dtData == null)
                return;
            if (dtData.Rows.Count <= 0)
                return;

            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                if (isOS390 || isAS400)
                    cmbXSRName.Items.Add(dtData.Rows[i]["XmlSchemaName"]);
                else
                    cmbXSRName.Items.Add(dtData.Rows[i][0]);
            }
        }

        /// <summary>
        /// get dataset from database table
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="table"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        private DataTable GetDatabaseTable(string tableSchema, string table, string col)
        {
            // Reads one non-null value from the given column to serve as the sample document.
            // FETCH FIRST 1 ROW ONLY limits the result to a single row, and the table comes back
            // empty when every value is null. Errors show the inner exception's message when there
            // is one, and null is returned.
            string strSQL = "";
            string columnName;
            string tableName;
            DataTable dt = null;
            if (vsConn == null)
            {
                System.Windows.Forms.MessageBox.Show("Connection is null");
                return null;
            }
            try
            {

                // Make Sure connection was opened
                if (vsConn.DbConnectionInst.State != System.Data.ConnectionState.Open)
                    vsConn.DbConnectionInst.Open();

                strSQL = "";
                columnName = col;
                tableName = table;
                // An identifier that is not all upper case is double-quoted, with embedded quotes
                // doubled, so its case is kept. For example, doc becomes "doc" while DOC stays
                // bare. tableSchema is inserted as given.
                if (String.Compare(col, col.ToUpper(), false) != 0)
                    columnName = "\"" + col.Replace("\"", "\"\"") + "\"";
                if (String.Compare(table, table.ToUpper(), false) != 0)
                    tableName = "\"" + table.Replace("\"", "\"\"") + "\"";

                if (tableSchema.Length > 0)
                {
                    strSQL = "Select " + columnName + " from " + tableSchema + "." + tableName + " where " + columnName + " is not null  FETCH FIRST 1 ROW ONLY";
                }
                else
                {
                    strSQL = "Select " + columnName + " from " + tableName + " where " + columnName + " is not null  FETCH FIRST 1 ROW ONLY";
                }

                VSCommand myvcmd = vsConn.CreateCommand(strSQL, CommandType.Text);

                DataSet ds = new DataSet();
                // Constraints that come from the reader's schema information are not enforced
                // while the rows are loaded.
                ds.EnforceConstraints = false;
                System.Data.Common.DbDataReader reader = null;

                reader = myvcmd.ExecuteReader().DbDataReaderInst;
                dt = ds.Tables.Add();

                dt.Load(reader);

            }
            catch (VSCommandException vscex)
            {
                if (vscex.InnerException != null && vscex.InnerException.Message != null)
                {
                    System.Windows.Forms.MessageBox.Show(vscex.InnerException.Message, IBM.Data.Tools.Utilities.Common.CNLS.loadString("DATA_VIEW_ERROR"));
                    return null;
                }
                else
                    System.Windows.Forms.MessageBox.Show(vscex.Message, IBM.Data.Tools.Utilities.Common.CNLS.loadString("DATA_VIEW_ERROR"));
                return null;


            }
            catch (Exception s)
            {
                if (s.InnerException != null && s.InnerException.Message != null)
                {
                    System.Windows.Forms.MessageBox.Show(s.InnerException.Message, IBM.Data.Tools.Utilities.Common.CNLS.loadString("DATA_VIEW_ERROR"));
                    return null;
                }
                else
                    System.Windows.Forms.MessageBox.Show(s.Message, IBM.Data.Tools.Utilities.Common.CNLS.loadString("DATA_VIEW_ERROR"));
                return null;
            }

            return dt;
        }

        /// <summary>
        /// Fill testXSR
        /// </summary>
        /// <param name="xsrObjectSchema"></param>
        /// <param name="xsrObjectname"></param>
        private void FillDropBoxXSRObjectSchemaName(string xsrObjectSchema, string xsrObjectname)
        {
            // Turns the selected registered schema into files. It reads the stored component
            // through SearchxsrName, decodes it and saves it as <temp>\VSNETTEMPDIR\<name>.xsd. It
            // then points selectedXmlSchemaFile at that file and has GenXmlFromXMLSchema write a
            // sample XML beside it. Any failure, such as no matching row or a value that is not
            // binary, is swallowed; before the save this leaves selectedXmlSchemaFile unchanged.
            try
            {
                byte[] getByte = new byte[0]; //get the data in this byte array
                DataTable dt = SearchxsrName(xsrObjectSchema, xsrObjectname);

                getByte = dt.Rows[0][0] as byte[];

                int len = getByte.GetUpperBound(0);

                string WriteXMLTo = tempDirWithSeparator + cmbXSRName.Text + ".xsd";

                string xmlHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>";
                UTF8Encoding utf8 = new UTF8Encoding();
                // The stored component is decoded as UTF-8 before the XML is parsed.
                string schemaText = utf8.GetString(getByte);
                if (schemaText.Trim().Length != 0)
                {
                    // Everything before the first "<?" is dropped, so characters ahead of the
                    // declaration do not stop LoadXml. For example, "xx<?xml ...?><schema/>" keeps
                    // only "<?xml ...?><schema/>".
                    if (schemaText.IndexOf("<?") > -1)
                    {
                        schemaText = schemaText.Substring(schemaText.IndexOf("<?"), schemaText.Length - schemaText.IndexOf("<?"));
                    }
                    // Text without a declaration gets the UTF-8 header put in front, e.g. "<schema
                    // ...>" becomes the header followed by "<schema ...>".
                    if (schemaText.IndexOf("<?xml version=") < 0)
                    {
                        schemaText = xmlHeader + schemaText;
                    }
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(schemaText);
                    doc.Save(WriteXMLTo);
                    selectedXmlSchemaFile = WriteXMLTo;

                    GenXmlFromXMLSchema(WriteXMLTo);
                }
            }
            catch { }
        }

        /// <summary>
        /// use xsrobject to create testxml
        /// </summary>
        /// <param name="strXSD"></param>
        /// <returns></returns>
        private string GenXmlFromXSD(string strXSD)
        {
            // Writes a sample instance of a schema picked from disk and returns its path. It
            // returns "" when the user cancels the root choice or anything fails. The sample goes
            // beside the schema with ".xsd" replaced by ".xml", e.g. C:\data\po.xsd gives
            // C:\data\po.xml, and selectedXmlFile is pointed at it.
            XmlSchemaObject schemaItem = null;
            string XmlData = null;
            try
            {
                ArrayList arList = new ArrayList();

                //read schema
                XmlSchema xss = XmlSchema.Read(new XmlTextReader(strXSD), new ValidationEventHandler(ValidationCallback));

                XmlQualifiedName root = null;

                //import schema
                XmlSchemas xmlSchemas = new XmlSchemas();
                xmlSchemas.Add(xss);

                XmlSchemaImporter importer = new XmlSchemaImporter(xmlSchemas);

                RootElementPicker frm = new RootElementPicker();

                //Get xmlelement from xsd file  
                System.Xml.Schema.XmlSchemaObjectEnumerator xsdwalk = xss.Items.GetEnumerator();

                while (xsdwalk.MoveNext())
                {
                    schemaItem = xsdwalk.Current;
                    // Only top-level element declarations are candidate roots, each qualified with
                    // the schema's target namespace. A single candidate is used directly. With
                    // zero or several, the picker dialog opens, and a selectedIndex of -1, meaning
                    // no choice, returns "".
                    if (schemaItem is XmlSchemaElement)
                    {
                        root = new XmlQualifiedName(((XmlSchemaElement)schemaItem).Name, xss.TargetNamespace);
                        arList.Add(root);
                        frm.AddRootElement(root.Name);
                    }
                }

                if (arList.Count == 1)
                    root = arList[0] as XmlQualifiedName;
                else
                {
                    frm.StartPosition = FormStartPosition.CenterParent;
                    frm.ShowDialog();
                    if (frm.selectedIndex == -1)
                    {
                        XmlData = "";
                        return XmlData;
                    }
                    root = arList[frm.selectedIndex] as XmlQualifiedName;
                    frm.selectedIndex = -1;
                }

                // The writer is closed before selectedXmlFile is set, so the file is complete
                // before any later step reads it.
                XmlTextWriter textWriter = new
                XmlTextWriter(strXSD.Replace(".xsd", ".xml"), null);
                textWriter.Formatting = Formatting.Indented;

                XmlSampleGenerator sampleGen = new XmlSampleGenerator(xss, root);
                sampleGen.MaxThreshold = 1;
                sampleGen.ListLength = 1;
                sampleGen.WriteXml(textWriter);

                textWriter.Close();
                selectedXmlFile = strXSD.Replace(".xsd", ".xml");
                XmlData = strXSD.Replace(".xsd", ".xml");


            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "XML Pattern");
                XmlData = "";
            }
            return XmlData;

        }


        /// <summary>
        /// generate testxml from xsrobject; make we have root element
        /// </summary>
        /// <param name="strXSD"></param>
        private void GenXmlFromXMLSchema(string strXSD)
        {

            // Does the same as GenXmlFromXSD for a schema taken from the registry, but writes into
            // the temp folder and returns nothing. A cancelled root choice leaves selectedXmlFile
            // unchanged.
            XmlSchemaObject schemaItem = null;
            try
            {
                ArrayList arList = new ArrayList();

                // Problems found while reading are passed to ValidationCallback, which shows each
                // one, and reading goes on instead of throwing.
                XmlSchema xss = XmlSchema.Read(new XmlTextReader(strXSD), new ValidationEventHandler(ValidationCallback));

                XmlQualifiedName root = null;

                XmlSchemas xmlSchemas = new XmlSchemas();
                xmlSchemas.Add(xss);

                XmlSchemaImporter importer = new XmlSchemaImporter(xmlSchemas);

                RootElementPicker frm = new RootElementPicker();

                System.Xml.Schema.XmlSchemaObjectEnumerator xsdwalk = xss.Items.GetEnumerator();

                while (xsdwalk.MoveNext())
                {
                    schemaItem = xsdwalk.Current;
                    if (schemaItem is XmlSchemaElement)
                    {
                        root = new XmlQualifiedName(((XmlSchemaElement)schemaItem).Name, xss.TargetNamespace);
                        arList.Add(root);
                        frm.AddRootElement(root.Name);

                    }
                }

                if (arList.Count == 1)
                    root = arList[0] as XmlQualifiedName;
                else
                {
                    frm.StartPosition = FormStartPosition.CenterParent;
                    frm.ShowDialog();
                    if (frm.selectedIndex == -1)
                        return;
                    root = arList[frm.selectedIndex] as XmlQualifiedName;
                    frm.selectedIndex = -1;
                }

                // The sample is named after the text in cmbXSRName, matching the .xsd that
                // FillDropBoxXSRObjectSchemaName wrote, e.g. PO gives <temp>\VSNETTEMPDIR\PO.xml.
                XmlTextWriter textWriter = new
                XmlTextWriter(tempDirWithSeparator + cmbXSRName.Text + ".xml", null);
                textWriter.Formatting = Formatting.Indented;

                XmlSampleGenerator sampleGen = new XmlSampleGenerator(xss, root);
                sampleGen.MaxThreshold = 1;
                sampleGen.ListLength = 1;
                sampleGen.WriteXml(textWriter);

                textWriter.Close();
                selectedXmlFile = tempDirWithSeparator + cmbXSRName.Text + ".xml";

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "XML Pattern");
            }
        }

        /// <summary>
        /// Create test xml from the document stored in the selected column
        /// </summary>
        /// <returns></returns>
        private string GenXmlFromColumn()
        {
            // Writes the first non-null document from the selected column to
            // <temp>\VSNETTEMPDIR\<table>.xml and points selectedXmlFile at it. It returns that
            // path, or "" when the value is blank, no row comes back, the value is not a string or
            // parsing fails. The table row is found through cmbtables.SelectedIndex, which follows
            // the dtTables row order.
            string strXsd = null;
            try
            {
                string Innerxml = "";
                DataTable dt = GetDatabaseTable(dtTables.Rows[cmbtables.SelectedIndex][0].ToString(), dtTables.Rows[cmbtables.SelectedIndex][1].ToString(), cmbXMLCol.SelectedItem.ToString());
                Innerxml = dt.Rows[0][0] as string;
                String name = tempDirWithSeparator + dtTables.Rows[cmbtables.SelectedIndex][1].ToString() + ".xml";
                String xmlHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>";

                if (Innerxml.Trim().Length != 0)
                {
                    // A document without a declaration gets the UTF-8 header put in front before
                    // it is parsed and saved.
                    if (Innerxml.IndexOf("<?xml version=") < 0)
                    {
                        Innerxml = xmlHeader + Innerxml;
                    }

                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(Innerxml);
                    doc.Save(name);
                    selectedXmlFile = name;
                    strXsd = name;
                }
                else
                {
                    strXsd = "";
                }

            }
            catch
            {
                strXsd = "";
            }
            return strXsd;
        }
        #endregion

        #region FormSupport Methods
        /// <summary>
        /// Returns the system temp path itself, not the VSNETTEMPDIR subfolder the form writes
        /// into.
        /// </summary>
        public static string GetTempDir()
        {
            return System.IO.Path.GetTempPath();
        }
        #endregion

        #region Wizard Methods

        /// <summary>
        /// Only tableName and colName are used. The hidden txtColName shows them as TABLE.COL, e.g.
        /// ORDERS and DOC give ORDERS.DOC.
        /// </summary>
        public void Init(string tableName, string colName, string filename)
        {
            txtColName.Text = tableName + "." + colName;
        }


        #endregion

        #region GUI EventHandlers

        /// <summary>
        /// Designer layout. rtsample and vbSampleTextBox are hidden and hold the C# and VB test
        /// templates from the form resources, which addTestClass fills in. Several controls have a
        /// Name that differs from their field, e.g. cmbXMLCol is named "cmbColumns". The
        /// openFileDialog set up here is replaced on each click in btnFileSelect_Click.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new
    System.ComponentModel.ComponentResourceManager(typeof(OpenSourceForm));
            this.txtColName = new TextBox();
            this.label1 = new Label();
            this.groupBox1 = new GroupBox();
            this.cmbXMLCol = new ComboBox();
            this.cmbtables = new ComboBox();
            this.label2 = new Label();
            this.label5 = new Label();
            this.cmbXSRName = new ComboBox();
            this.btnDocFromFileBrowseFile = new Button();
            this.cmbXSROwner = new ComboBox();
            this.btnFileSelect = new Button();
            this.txtFileName = new TextBox();
            this.rbtnUseDocFromFile = new RadioButton();
            this.rbtnUseDocInCol = new RadioButton();
            this.label4 = new Label();
            this.label3 = new Label();
            this.rbtnUseRegXSR = new RadioButton();
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.openFileDialog = new OpenFileDialog();
            this.btnHelp = new Button();
            this.cmbConn = new ComboBox();
            this.btnNew = new Button();
            this.rtsample = new RichTextBox();
            this.vbSampleTextBox = new RichTextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtColName
            // 
            this.txtColName.Location = new System.Drawing.Point(2, 25);
            this.txtColName.Name = "txtColName";
            this.txtColName.ReadOnly = true;
            this.txtColName.Size = new System.Drawing.Size(433, 20);
            this.txtColName.TabIndex = 21;
            this.txtColName.TabStop = false;
            this.txtColName.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = CNLS.loadString("XLIQ3");
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cmbXMLCol);
            this.groupBox1.Controls.Add(this.cmbtables);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.cmbXSRName);
            this.groupBox1.Controls.Add(this.btnDocFromFileBrowseFile);
            this.groupBox1.Controls.Add(this.cmbXSROwner);
            this.groupBox1.Controls.Add(this.btnFileSelect);
            this.groupBox1.Controls.Add(this.txtFileName);
            this.groupBox1.Controls.Add(this.rbtnUseDocFromFile);
            this.groupBox1.Controls.Add(this.rbtnUseDocInCol);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.rbtnUseRegXSR);
            this.groupBox1.Location = new System.Drawing.Point(2, 65);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(439, 253);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "XML Source:";
            this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // cmbXMLCol
            // 
            this.cmbXMLCol.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbXMLCol.Enabled = false;
            this.cmbXMLCol.FormattingEnabled = true;
            this.cmbXMLCol.Location = new System.Drawing.Point(172, 162);
            this.cmbXMLCol.Name = "cmbColumns";
            this.cmbXMLCol.Size = new System.Drawing.Size(250, 21);
            this.cmbXMLCol.TabIndex = 13;
            // 
            // cmbtables
            // 
            this.cmbtables.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbtables.Enabled = false;
            this.cmbtables.Location = new System.Drawing.Point(173, 133);
            this.cmbtables.Name = "cmbtables";
            this.cmbtables.Size = new System.Drawing.Size(251, 21);
            this.cmbtables.TabIndex = 11;
            this.cmbtables.SelectionChangeCommitted += new System.EventHandler(this.cmbtables_SelectionChangeCommitted);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(38, 162);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(67, 13);
            this.label2.Tag = "";
            this.label2.TabIndex = 12;
            this.label2.Text = CNLS.loadString("XLIQ11");
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(37, 136);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(34, 13);
            this.label5.Tag = "";
            this.label5.TabIndex = 10;
            this.label5.Text = CNLS.loadString("XLIQ10");
            // 
            // cmbXSRName
            // 
            this.cmbXSRName.FormattingEnabled = true;
            this.cmbXSRName.Location = new System.Drawing.Point(173, 71);
            this.cmbXSRName.Name = "cmbXSRName";
            this.cmbXSRName.Size = new System.Drawing.Size(251, 21);
            this.cmbXSRName.TabIndex = 8;
            this.cmbXSRName.SelectedIndexChanged += new System.EventHandler(this.cmbXSRName_SelectedIndexChanged);
            // 
            // btnDocFromFileBrowseFile
            // 
            this.btnDocFromFileBrowseFile.Location = new System.Drawing.Point(560, 144);
            this.btnDocFromFileBrowseFile.Name = "button2";
            this.btnDocFromFileBrowseFile.Size = new System.Drawing.Size(26, 20);
            this.btnDocFromFileBrowseFile.TabIndex = 16;
            this.btnDocFromFileBrowseFile.Text = "...";
            // 
            // cmbXSROwner
            // 
            this.cmbXSROwner.Location = new System.Drawing.Point(173, 42);
            this.cmbXSROwner.Name = "cmbXSRSchema";
            this.cmbXSROwner.Size = new System.Drawing.Size(251, 21);
            this.cmbXSROwner.TabIndex = 6;
            this.cmbXSROwner.SelectionChangeCommitted += new System.EventHandler(this.cmbXSRSchema_SelectionChangeCommitted);
            this.cmbXSROwner.SelectedIndexChanged += new System.EventHandler(this.cmbXSRSchema_SelectedIndexChanged);
            // 
            // btnFileSelect
            // 
            this.btnFileSelect.Location = new System.Drawing.Point(397, 224);
            this.btnFileSelect.Name = "btnFileSelect";
            this.btnFileSelect.Size = new System.Drawing.Size(26, 20);
            this.btnFileSelect.TabIndex = 17;
            this.btnFileSelect.Text = "...";
            this.btnFileSelect.Click += new System.EventHandler(this.btnFileSelect_Click);
            // 
            // txtFileName
            // 
            this.txtFileName.Location = new System.Drawing.Point(40, 224);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Size = new System.Drawing.Size(357, 20);
            this.txtFileName.TabIndex = 15;
            // 
            // rbtnUseDocFromFile
            // 
            this.rbtnUseDocFromFile.AutoSize = true;
            this.rbtnUseDocFromFile.Location = new System.Drawing.Point(20, 201);
            this.rbtnUseDocFromFile.Name = "optfromFile";
            this.rbtnUseDocFromFile.Size = new System.Drawing.Size(133, 17);
            this.rbtnUseDocFromFile.TabIndex = 14;
            this.rbtnUseDocFromFile.Text = "Use document from file";
            this.rbtnUseDocFromFile.CheckedChanged += new System.EventHandler(this.rbtnUseDocFromFile_CheckedChanged);
            // 
            // rbtnUseDocInCol
            // 
            this.rbtnUseDocInCol.AutoSize = true;
            this.rbtnUseDocInCol.Location = new System.Drawing.Point(21, 110);
            this.rbtnUseDocInCol.Name = "optFromColumn";
            this.rbtnUseDocInCol.Size = new System.Drawing.Size(174, 17);
            this.rbtnUseDocInCol.TabIndex = 9;
            this.rbtnUseDocInCol.Text = "Use document stored in column";
            this.rbtnUseDocInCol.CheckedChanged += new System.EventHandler(this.rbtnUseDocInCol_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(38, 71);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(90, 13);
            this.label4.Tag = "";
            this.label4.TabIndex = 7;
            this.label4.Text = "XSR object name";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(37, 45);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(101, 13);
            this.label3.Tag = "";
            this.label3.Text = "XSR object schema";
            this.label3.TabIndex = 5;
            this.label3.Click += new System.EventHandler(this.label3_Click);
            // 
            // rbtnUseRegXSR
            // 
            this.rbtnUseRegXSR.AutoSize = true;
            this.rbtnUseRegXSR.Location = new System.Drawing.Point(21, 19);
            this.rbtnUseRegXSR.Name = "optFromXSR";
            this.rbtnUseRegXSR.Size = new System.Drawing.Size(158, 17);
            this.rbtnUseRegXSR.TabIndex = 4;
            this.rbtnUseRegXSR.Text = "Use registered XML schema";
            this.rbtnUseRegXSR.CheckedChanged += new System.EventHandler(this.rbtnUseRegXSR_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(228, 341);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 27);
            this.btnCancel.TabIndex = 19;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(126, 341);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(96, 27);
            this.btnOk.TabIndex = 18;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "XML files|*.xml|XML Schema file|*.xsd|All files|*.*";
            this.openFileDialog.InitialDirectory = "c:\\";
            this.openFileDialog.Title = "Open File";
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(330, 341);
            this.btnHelp.Name = "button1";
            this.btnHelp.Size = new System.Drawing.Size(96, 27);
            this.btnHelp.TabIndex = 20;
            this.btnHelp.Text = "Help";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // cmbConn
            // 
            this.cmbConn.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbConn.FormattingEnabled = true;
            this.cmbConn.Location = new System.Drawing.Point(23, 23);
            this.cmbConn.Name = "comboBox1";
            this.cmbConn.Size = new System.Drawing.Size(314, 21);
            this.cmbConn.TabIndex = 1;
            this.cmbConn.SelectionChangeCommitted += new System.EventHandler(this.comboBox1_SelectionChangeCommitted);
            // 
            // btnNew
            // 
            this.btnNew.Location = new System.Drawing.Point(340, 23);
            this.btnNew.Name = "button4";
            this.btnNew.Size = new System.Drawing.Size(85, 22);
            this.btnNew.TabIndex = 2;
            this.btnNew.Text = CNLS.loadString("XLIQ13");
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // rtsample
            // 
            this.rtsample.Location = new System.Drawing.Point(4, 338);
            this.rtsample.Name = "rtsample";
            this.rtsample.Size = new System.Drawing.Size(68, 29);
            this.rtsample.TabIndex = 22;
            this.rtsample.TabStop = false;
            this.rtsample.Text = resources.GetString("rtsample.Text");
            this.rtsample.Visible = false;
            this.rtsample.TextChanged += new System.EventHandler(this.rtsample_TextChanged);
            // 
            // vbSampleTextBox
            // 
            this.vbSampleTextBox.Location = new System.Drawing.Point(78, 339);
            this.vbSampleTextBox.Name = "vbrt";
            this.vbSampleTextBox.Size = new System.Drawing.Size(68, 29);
            this.vbSampleTextBox.TabIndex = 111;
            this.vbSampleTextBox.TabStop = false;
            this.vbSampleTextBox.Text = resources.GetString("vbrt.Text");
            this.vbSampleTextBox.Visible = false;
            // 
            // OpenSourceForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(442, 380);
            this.Controls.Add(this.vbSampleTextBox);
            this.Controls.Add(this.rtsample);
            this.Controls.Add(this.btnNew);
            this.Controls.Add(this.cmbConn);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtColName);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpenSourceForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = CNLS.loadString("XLIQ9");
            this.Load += new System.EventHandler(this.OpenSourceForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Acts on whichever source radio button is checked and leaves selectedXmlFile and/or
        /// selectedXmlSchemaFile set. It then calls GenerateClass and closes the form. With no
        /// button checked, GenerateClass works with whatever paths were set earlier, for example by
        /// TestFile.
        /// </summary>
        public void btnOk_Click(object sender, System.EventArgs e)
        {
            if (this.rbtnUseRegXSR.Checked)
            {
                UserSelection.selectedFromXSR = true;

                // Tag holds the empty string set in the constructor. The schema lookup itself uses
                // cmbXSROwner.Text.
                UserSelection.userXmlSchemaSchema = cmbXSROwner.Tag.ToString();
                UserSelection.userXmlSchemaName = cmbXSRName.Text;                      
                FillDropBoxXSRObjectSchemaName(cmbXSROwner.Text, cmbXSRName.Text);
            }
            if (this.rbtnUseDocInCol.Checked)
            {
                UserSelection.selectedDocumentFromColumn = true;

                GenXmlFromColumn();
            }
            if (this.rbtnUseDocFromFile.Checked)
            {
                // Opens the picker when no file was chosen yet. GenerateClass works from the paths
                // the picker stores, and the text box value only goes into UserSelection.fileName.
                // A cancelled picker leaves the paths as they were, and if both are empty
                // GenerateClass returns without running xsd.exe.
                if (this.txtFileName.Text.Trim().Length == 0)
                    this.btnFileSelect_Click(this, new System.EventArgs());

                UserSelection.fileName = this.txtFileName.Text;
            }
            GenerateClass();
            Close();

        }

        /// <summary>
        /// Test sample schema  or user specified schema
        /// </summary>
        /// <param name="index"></param>
        /// <param name="filename"></param>
        public void TestFile(int index, string filename)
        {
            // Has the same effect as choosing a file in the picker, without showing the dialog.
            // Index 1 takes filename as an XML document, index 2 takes it as a schema and writes a
            // sample XML beside it, and any other index changes nothing.
            if (index == 1)
            {
                selectedXmlFile = filename;
                UserSelection.isDocumentXML = true;
                UserSelection.isDocumentXMLSchema = false;
            }
            else if (index == 2)
            {
                selectedXmlSchemaFile = filename;
                GenXmlFromXSD(filename);
                UserSelection.isDocumentXML = false;
                UserSelection.isDocumentXMLSchema = true;
            }
        }

        /// <summary>
        /// Btncancel_Click-Assign boolean no action and close
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Marks the dialog as dismissed without generating anything.
            UserSelection.isNoAction = true;
            Close();
        }

        private void btnFileSelect_Click(object sender, System.EventArgs e)
        {
            
            try
            {

                // A new dialog replaces the old one on every click, so the filter is set again,
                // and the title drops the "&" mnemonic markers from the localized string. The
                // start folder is the folder of the path already in txtFileName; an unusable path
                // there is ignored.
                DialogResult result;
                //Show OpenFileDialogbox
                openFileDialog = new OpenFileDialog();

                openFileDialog.Filter = "XML files|*.xml|XML Schema file|*.xsd|All files|*.*";
                openFileDialog.Title = CNLS.loadString("OPEN_XML_FILE").Replace("&", "");

                try
                {

                    if (this.txtFileName.Text.Trim().Length > 0)
                    {
                        FileInfo fi = new FileInfo(this.txtFileName.Text);
                        string curDirectory = fi.DirectoryName;
                        openFileDialog.InitialDirectory = curDirectory;

                    }
                }
                catch { }

                result = openFileDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // FilterIndex is 1-based and follows the order of the filter string: 1 means
                    // XML, 2 means XML Schema. Under "All files" a .xsd file is taken as a schema
                    // and any other file as XML.
                    if (openFileDialog.FilterIndex == 1 || openFileDialog.FilterIndex == 3 && !openFileDialog.FileName.EndsWith(".xsd", StringComparison.OrdinalIgnoreCase))  
                    {

                        selectedXmlFile = openFileDialog.FileName;                   
                        UserSelection.isDocumentXML = true;
                        UserSelection.isDocumentXMLSchema = false;                                      

                    }
                    //if xmlschema selected; let's generate testxml
                    else if (openFileDialog.FilterIndex == 2 || openFileDialog.FilterIndex == 3)
                    {
                        // The schema branch also writes a sample XML through GenXmlFromXSD, so
                        // selectedXmlFile is set as well, unless the user cancels the root picker.
                        selectedXmlSchemaFile = openFileDialog.FileName;
                        GenXmlFromXSD(openFileDialog.FileName);
                        UserSelection.isDocumentXML = false;
                        UserSelection.isDocumentXMLSchema = true;

                    }
                    // btnOk_Click checks this text to decide whether to open the picker first.
                    this.txtFileName.Text = openFileDialog.FileName;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(CNLS.loadString("XLIQ7") + ex.Message);
            }
        }

        /// <summary>
        /// The three radio handlers switch which inputs are active for the chosen source: the
        /// registered-schema pickers, the file box and button, or the table and column lists.
        /// </summary>
        private void rbtnUseRegXSR_CheckedChanged(object sender, System.EventArgs e)
        {
            if (vsConn != null)
            {
                if (vsConn.DataConn.DbPlatformName.ToUpper() != "OS390")
                    cmbXSROwner.Enabled = true;
                else
                    cmbXSROwner.Enabled = false;
            }
            else
                cmbXSROwner.Enabled = false;
            txtFileName.Enabled = false;
            txtFileName.ReadOnly = true;
            btnFileSelect.Enabled = false;
            cmbtables.Enabled = false;
            cmbXMLCol.Enabled = false;
            cmbXSROwner.Enabled = true;
            cmbXSRName.Enabled = true;
        }
        private void rbtnUseDocFromFile_CheckedChanged(object sender, System.EventArgs e)
        {
            cmbXSRName.Enabled = false;
            cmbXSROwner.Enabled = false;
            txtFileName.Enabled = true;
            txtFileName.ReadOnly = false;
            btnFileSelect.Enabled = true;
            cmbtables.Enabled = false;
            cmbXMLCol.Enabled = false;
        }

        private void rbtnUseDocInCol_CheckedChanged(object sender, System.EventArgs e)
        {
            cmbXSRName.Enabled = false;
            cmbXSROwner.Enabled = false;
            txtFileName.Enabled = false;
            txtFileName.ReadOnly = true;
            btnFileSelect.Enabled = false;
            cmbtables.Enabled = true;
            cmbXMLCol.Enabled = true;
        }

        /// <summary>
        /// Help window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            IBM.Data.Tools.Provider.Package.Common.VSServiceProvider.HelpDisplayHelpFromKeyword("vs.ibmdb.selectxmlsourceproj");
        }

        /// <summary>
        /// Fills the connection list when the form first shows and leaves the box blank until the
        /// user picks a connection.
        /// </summary>
        public void OpenSourceForm_Load(object sender, EventArgs e)
        {
            ViewODBC();
            cmbConn.Text = "";

        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Create the new connection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNew_Click(object sender, EventArgs e)
        {
            // Opens the IDE's add-connection prompt and then reloads the list.
            // RefreshConnectionList explains why tables are not loaded afterwards until the user
            // commits a choice.
            Microsoft.VisualStudio.Data.DataExplorerConnectionManager cm = (Microsoft.VisualStudio.Data.DataExplorerConnectionManager)MireRio.Instance.GetService(typeof(Microsoft.VisualStudio.Data.DataExplorerConnectionManager));
            cm.PromptAndAddConnection();
            RefreshConnectionList();
        }

        public void cmbXSRSchema_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Loads the schema names for the chosen owner. For "OS390" the only owner is "SYSXSR",
            // and LoadXSRNames does not use the owner on that platform.
            this.LoadXSRNames(cmbXSROwner.SelectedItem.ToString());
        }

        private void cmbXSRSchema_SelectedIndexChanged(object sender, EventArgs e)
        {


        }

        private void cmbXSRName_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        public void cmbtables_SelectionChangeCommitted(object sender, EventArgs e)
        {
            string tablename, tableschema;
            System.Data.DataTable dt;
            try
            {
                // The combo index is the row index into dtTables. In the details table, XML
                // columns are marked by TYPENAME, and the column name is in column 3 for "OS390"
                // and column 2 otherwise. Failures are ignored, leaving the column list cleared or
                // partly filled.
                tableschema = dtTables.Rows[cmbtables.SelectedIndex][0].ToString();
                tablename = dtTables.Rows[cmbtables.SelectedIndex][1].ToString();
                dt = vsConn.TablesFolderProvider.GetDataTableDbObjectDetails(tableschema, tablename);
                this.cmbXMLCol.Items.Clear();
                cmbXMLCol.Text = "";

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["TYPENAME"].ToString().ToUpper() == "XML")
                    {
                        if (vsConn != null && vsConn.DataConn != null && vsConn.DataConn.DbPlatformName != null && vsConn.DataConn.DbPlatformName.ToUpper() == "OS390")
                            cmbXMLCol.Items.Add(dt.Rows[i][3].ToString());
                        else
                            cmbXMLCol.Items.Add(dt.Rows[i][2].ToString());
                    }
                }
                
            }
            catch { }
        }

        /// <summary>
        /// Display error message if schema is not proper
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private static void ValidationCallback(object sender, ValidationEventArgs args)
        {
            // Called for each problem found while a schema is read; it shows one message box per
            // call and lets reading continue.
            MessageBox.Show("Error in Schema - " + args.Message, "XML Schema Error");
        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        private void rtsample_TextChanged(object sender, EventArgs e)
        {

        }
        #endregion
    }
}
