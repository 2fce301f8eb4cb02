using System;
using System.IO;
using System.Collections;
using System.Xml;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio;
using IBM.Data.DB2;
using IBM.Data.DB2Types;
using IBM.Data.Tools.db2vdbax;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.db2vdbgi;
using IBM.Data.Tools.db2vmdlx;
using IBM.Data.Tools.db2vdbax.Diagnostics.Duplicates;
using IBM.Data.Tools.TableFinder.SQLReferenceFinder;
using System.Collections.Generic;
using IBM.Data.Tools.db2vtask;
using IBM.Data.Tools.GUI.Designers.DB2SPDesigner;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.LanguageService;

namespace IBM.Data.Tools.GUI.Designers
{
    /// <summary>
    /// This class provides common static functions that both the designers ETD and SPD can use
    /// </summary>
    [System.Runtime.InteropServices.Guid("68504BCE-7EE4-4f9b-8D3C-CDE924C230D5")]
    public class FenveRaUtilities
    {

        /// <summary>
        /// This function retrieves the list of DB2 projects loaded in the current solution
        /// </summary>
        /// <returns>A SortedList of Projectname and Project, or null if no solution is open</returns>
        public static SortedList GetDB2ProjectNamesForTheCurrentSolution()
        {
            SortedList projList = null;

            projList = new SortedList();

            EnvDTE._DTE dte = DesignerWindowController.dte;

            if (dte == null)
            {
                return null;
            }

            // A solution that was never saved has no file name, so it is treated the same as no
            // open solution.
            if (dte.Solution == null || dte.Solution.FileName == null ||
                dte.Solution.FileName.Trim().Length == 0)
            {
                return null;
            }

            ArrayList prj = SolutionProjectLister.a(dte);
            // Only projects of this kind are listed; other project types in the solution are
            // skipped.
            Guid db2ProjectKind = new Guid("{8a4fe668-32d2-4c16-8bfb-b348e3d49e09}");

            for (int i = 0; i < prj.Count; i++)
            {
                Project project = (Project)prj[i];
                Guid projectKind = new Guid(project.Kind);

                // Entries are keyed on the project's full path, so two projects of the same name
                // in different folders both appear, while a path seen twice is added once.
                if (projectKind == db2ProjectKind && !projList.Contains(project.FullName))
                {
                    projList.Add(project.FullName, project);
                }
            }
            return projList;
        }

        /// <summary>
        /// Get the default SQL Identifier length based on the connection XML configuration
        /// </summary>
        /// <param name="connXML">xml representation of the connection or empty if none specified</param>
        /// <returns>Identifier length</returns>
        public static int GetTheDefaultSQLIdentifierLength(string connXML)
        {
            if (connXML != null && connXML.Trim().Length > 0)
            {
                ConnectionInfo dbConn = ConnectionInfoParser.a(connXML);
                // z/OS allows 18 characters for identifiers; iSeries and every other or unknown
                // platform get 128, and so does an empty or null connection.
                if (dbConn.a().Equals(DbPlatformName.DB2_ZOS))
                {
                    return 18;
                }
                if (dbConn.a().Equals(DbPlatformName.DB2_ISERIES))
                {
                    return 128;
                }
            }
            return 128;
        }

        /// <summary>
        /// Get the default column name length based on the connection XML configuration
        /// </summary>
        /// <param name="connXML">xml representation of the connection or empty if none specified</param>
        /// <returns>Identifier length</returns>
        public static int GetTheDefaultColumnNameLength(string connXML)
        {
            if (connXML != null && connXML.Trim().Length > 0)
            {
                ConnectionInfo dbConn = ConnectionInfoParser.a(connXML);
                // Column names differ from identifiers only on iSeries, which gets 30 here against
                // 128 there; z/OS stays at 18 and everything else at 128.
                if (dbConn.a().Equals(DbPlatformName.DB2_ZOS))
                {
                    return 18;
                }
                if (dbConn.a().Equals(DbPlatformName.DB2_ISERIES))
                {
                    return 30;
                }
            }
            return 128;
        }

        /// <summary>
        /// This function constructs the xml string that denotes the project selection
        /// options. This xml is then passed to Object SQL Script Generator to process
        /// </summary>
        /// <param name="des">designer whose project selection options are used</param>
        /// <param name="executeScript">true if the script is to be executed</param>
        /// <returns>the xml to process, or null if there is nothing to process</returns>
        public static string ConstructProjectSelectionOptionXML(IBMVSScriptDesigner des, out bool executeScript)
        {
            string xmlReturnString = null;

            // XmlDocument PROJECT
            XmlDocument doc = null;
            XmlElement masterNode = null;
            XmlElement elem, elemInner;
            int commandID = 1;
            string action = "";

            string projectName = null;
            string ProjectSelectOption = null;
            string updateMaster = null;
            string tableName = null;
            string schema = null;
            string spName = null;
            executeScript = false;
            string execute = "";

            try
            {
                des.GetScriptSQLIdentifiers(out tableName, out schema, out spName);

                XmlNode onMaster = des.MasterModelDOM.DocumentElement.SelectSingleNode(CacheElem.ONMASTER.ToString());
                string typeOnMaster = des.MasterModelDOM.DocumentElement.GetAttribute("TYPE");

                string mainNodeName = "PROJECT_SELECTION_OPTIONS";
                XmlNode selNode = null;
                selNode = des.GetXmlNodeRelative(mainNodeName);
                // Get Project selection options from the designer

                if (selNode == null)
                {
                    return null;
                }

                XmlProcessor.parseProjectSelectionOptions(selNode, out ProjectSelectOption, out projectName, out updateMaster);
                // See what is to be done for the main file on index card

                execute = "YES";
                if (updateMaster != null)
                {
                    if (updateMaster.Trim().ToUpper().Equals("TRUE"))
                    {
                        execute = "YES";
                    }
                    else
                    {
                        execute = "NO";
                    }
                }

                // executeScript is set before the early returns below, so callers get a valid flag
                // even when the method returns null.
                executeScript = execute.Equals("YES");

                if (ProjectSelectOption == null || ProjectSelectOption.Length == 0)
                {
                    return xmlReturnString;
                }

                if (string.Compare(ProjectSelectOption, "NO_PROJECT", true) == 0)
                {
                    return xmlReturnString;
                }

                string fileNameWithoutExtension = null;
                if (projectName != null && projectName.Trim().Length > 0)
                {
                    fileNameWithoutExtension = Path.GetFileNameWithoutExtension(projectName);
                }

                doc = new XmlDocument();
                masterNode = doc.CreateElement("DB2PROJECT_XML_TO_PROCESS");
                doc.AppendChild(masterNode);

                // Any option other than NEW_PROJECT or EXISTING_PROJECT returns null even though
                // the document was already built, so no partial XML ever leaves this method.
                if (string.Compare(ProjectSelectOption, "NEW_PROJECT", true) != 0 &&
                    string.Compare(ProjectSelectOption, "EXISTING_PROJECT", true) != 0)
                {
                    return xmlReturnString;
                }

                // The project command always gets ID 1 and the file command ID 2, in that order,
                // so the project is created or loaded before the file is added to it.
                commandID = 1;
                if (string.Compare(ProjectSelectOption, "NEW_PROJECT", true) == 0)
                {
                    action = "CREATE_NEW";
                }
                else
                {
                    action = "LOAD_EXISTING";
                }

                elem = doc.CreateElement("DB2PROJECT_COMMAND");

                elemInner = doc.CreateElement("DB2COMMAND_ID");
                elemInner.InnerText = Convert.ToString(commandID++);
                elem.AppendChild(elemInner);

                elemInner = doc.CreateElement("DB2PROJECT_NAME");
                elemInner.InnerText = projectName;
                elem.AppendChild(elemInner);

                elemInner = doc.CreateElement("DB2PROJECT_ACTION");
                elemInner.InnerText = action;
                elem.AppendChild(elemInner);

                if (onMaster != null)
                {
                    // Only the ONMASTER element itself is imported, not its children or text,
                    // because deep is false.
                    XmlNode importedMaster = doc.ImportNode(onMaster, false);
                    if (importedMaster != null)
                    {
                        elem.AppendChild(importedMaster);
                    }
                }

                masterNode.AppendChild(elem);

                elem = doc.CreateElement("DB2FILE_COMMAND");

                elemInner = doc.CreateElement("DB2COMMAND_ID");
                elemInner.InnerText = Convert.ToString(commandID++);
                elem.AppendChild(elemInner);

                elemInner = doc.CreateElement("DB2FILE_ACTION");
                elemInner.InnerText = "CREATE_AND_ADD_TO_PROJECT"; // Process with ObjectSQL generator
                elem.AppendChild(elemInner);

                elemInner = doc.CreateElement("DB2PROJECT_NAME");
                elemInner.InnerText = projectName;
                elem.AppendChild(elemInner);

                elemInner = doc.CreateElement("DB2FILE_TYPE");
                elemInner.InnerText = typeOnMaster;
                elem.AppendChild(elemInner);

                // File name and contents are left empty here for the script generator to fill in.
                elemInner = doc.CreateElement("DB2FILE_NAME");
                elem.AppendChild(elemInner);

                // The dirty flag carries the same YES/NO as the execute decision above.
                elemInner = doc.CreateElement("DB2FILE_ISDIRTY");
                elemInner.InnerText = execute;
                elem.AppendChild(elemInner);

                elemInner = doc.CreateElement("DB2FILE_POSTACTION");
                elemInner.InnerText = "EDIT";
                elem.AppendChild(elemInner);

                elemInner = doc.CreateElement("DB2FILE_CONTENTS");
                elem.AppendChild(elemInner);

                masterNode.AppendChild(elem);

                xmlReturnString = doc.OuterXml; // return XML
            }
            catch (System.Exception exc)
            {
                System.Windows.Forms.MessageBox.Show("ConstructProjectSelectionOptionXML: " + exc.Message, "Error");
                xmlReturnString = null;
            }

            return xmlReturnString;
        }

        /// <summary>
        /// Generates the script of the designer and creates the server object from it,
        /// passing the OS/390 options of the designer if there are any
        /// </summary>
        /// <param name="des">designer associated with this call</param>
        /// <param name="errorString">error returned by the creation</param>
        /// <param name="script">the generated script</param>
        public static void CreateServerObject(IBMVSScriptDesigner des, out string errorString, out string script)
        {
            // The generated script is returned through script even when creating the object fails;
            // errorString carries the failure.
            string spBody = des.GenerateCode();
            script = spBody;

            XmlDocument masterDom = des.MasterModelDOM;
            errorString = null;
            ScriptExecutor executor = ScriptExecutor.a(null);

            XmlDocument configDocument = new XmlDocument();
            XmlNode configNode = configDocument.CreateElement("CONFIG");
            XmlNode secNode = null;

            string optionsNodeName = "OS390OPTIONS";
            XmlNode optionsNode = masterDom.DocumentElement.SelectSingleNode(optionsNodeName);
            if (optionsNode != null)
            {
                secNode = configDocument.ImportNode(optionsNode, true);
                if (secNode != null)
                {
                    configNode.AppendChild(secNode);
                }
            }

            // The OS390OPTIONS element is passed, deep-copied under a CONFIG root, only when the
            // master model has one; otherwise no configuration is passed.
            if (optionsNode != null)
            {
                executor.a(spBody, configNode.OuterXml, null, out errorString);
            }
            else
            {
                executor.a(spBody, null, null, out errorString);
            }
        }

        /// <summary>
        /// This function returns true if the 2 string args are the same
        /// and false if they are not.
        /// </summary>
        /// <param name="str1">String value</param>
        /// <param name="str2">String value</param>
        /// <returns>true if the passed args are the same</returns>
        public static bool Are2StringsTheSame(string str1, string str2)
        {
            // Null, empty and whitespace-only values count as equal to each other; non-blank
            // values are compared exactly, case-sensitive and without trimming, so "a" and "a "
            // differ.
            if (str1 != null && str1.Trim().Length == 0)
                str1 = null;

            if (str2 != null && str2.Trim().Length == 0)
                str2 = null;

            if ((str1 == null) && (str2 == null))
                return true;

            if ((str1 == null) || (str2 == null))
                return false;

            return (str1.Equals(str2));
        }

        /// <summary>
        /// This function tries to locate the Stored Procedure Body for the purpose of
        /// setting attribute values without parsing.
        /// </summary>
        /// <param name="spBody">The SQL Statement</param>
        /// <returns>The SP Body</returns>
        public static string LocateSPBody(string spBody)
        {
            long bodyStartIndex = 0;
            // Null or whitespace-only input is returned as is, without calling the locator.
            if (spBody == null || spBody.Trim().Length == 0)
                return spBody;
            try
            {
                bodyStartIndex = LocateSPBodyStart(spBody);
                // A negative result from the locator leaves the statement whole; any exception
                // from Substring, such as an index past the end, is swallowed and the input is
                // returned unchanged.
                if (bodyStartIndex >= 0)
                {
                    spBody = spBody.Substring(((int)bodyStartIndex));
                }
            }
            catch (System.Exception)
            {
            }
            return spBody;
        }

        /// <summary>
        /// This function tries to locate the Stored Procedure Body for the purpose of
        /// setting attribute values without parsing. This function returns the
        /// position of the body.
        /// </summary>
        /// <param name="spStatement">The SQL Statement</param>
        /// <returns>Location of the stored procedure body</returns>
        public static long LocateSPBodyStart(string spStatement)
        {
            long spBodyStart = 0;

            if (spStatement == null || spStatement.Length == 0)
            {
                return 0;
            }

            // Find Stored Body begins from language service
            try
            {
                IDB2ProcedureBodyLocator spLocator = (IDB2ProcedureBodyLocator)MireRio.Instance.GetService(typeof(IDB2ProcedureBodyLocator));
                spBodyStart = spLocator.FindStoredProcedureBody(spStatement);
            }
            catch (Exception)
            {
                /// Since the statement can come from editor, we should handle the string 
                /// still having ODBC escape sequences.
                int startsAt;
                startsAt = spStatement.IndexOf(":BEGIN", StringComparison.InvariantCultureIgnoreCase);

                if (startsAt < 0)
                {
                    startsAt = spStatement.IndexOf(": BEGIN", StringComparison.InvariantCultureIgnoreCase);
                }

                if (startsAt < 0)
                {
                    // Zero doubles as "not found", so callers cannot tell a missing body from one
                    // that starts at the very first character.
                    return 0;
                }

                string firstPart = spStatement.Substring(0, startsAt);
                // Only the text after the last carriage return before the match is kept, so the
                // pattern is the label line up to the colon; searching again with it finds the
                // first place that whole label line occurs followed by BEGIN.
                string[] whatsLeft = firstPart.Split(new char[] { '\r' });
                string pattern = whatsLeft.GetValue(whatsLeft.Length - 1).ToString();
                pattern += ":BEGIN";
                // This second search is case-sensitive, unlike the first, so a lowercase "begin"
                // matched above can miss here and give 0.
                startsAt = spStatement.IndexOf(pattern);

                if (startsAt < 0)
                {
                    pattern = whatsLeft.GetValue(whatsLeft.Length - 1).ToString();
                    pattern += ": BEGIN";
                    startsAt = spStatement.IndexOf(pattern);
                    if (startsAt < 0)
                    {
                        return 0;
                    }
                }
                spBodyStart = startsAt;
            }
            return spBodyStart;
        }
    }
}
