using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Xceed.Grid;

namespace SysCompare
{
	/// <summary>
	/// Reads and writes the program's files: saved scans (.scp), computer name lists, licence files,
	/// the Excel and XML exports and the diagnostic log.
	/// </summary>
	internal static class FileHandler
	{
		private const string ScanFilter = "SysCompare Scans (*.scp)|*.scp|All Files (*.*)|*.*";
		private const string TextFilter = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
		private const string XmlFilter = "XML Files (*.xml)|*.xml|All Files (*.*)|*.*";
		/// <summary>
		/// The SpreadsheetML (Excel 2003 XML) namespace of the exported workbooks.
		/// </summary>
		private const string SS = "urn:schemas-microsoft-com:office:spreadsheet";
		private static readonly object logLock = new object();
		private static string currentFileName;

		/// <summary>
		/// The scan file last opened or saved; null after New.
		/// </summary>
		internal static string CurrentFileName
		{
			get { return currentFileName; }
		}

		/// <summary>
		/// Forgets the current scan file, so the next save asks for a name.
		/// </summary>
		internal static void ClearFileName()
		{
			currentFileName = null;
		}

		/// <summary>
		/// Appends a timestamped line to %temp%\syscompare.log while the Debug option is on. The log
		/// starts over once it passes DebugLogSize megabytes. Called from scan threads too, so it
		/// locks and never throws.
		/// </summary>
		internal static void WriteToDebugFile(string message)
		{
			try
			{
				if (!UserOptions.Debug)
					return;
				string logFile = Environment.GetEnvironmentVariable("temp") + @"\syscompare.log";
				lock (logLock)
				{
					FileInfo info = new FileInfo(logFile);
					if (info.Exists && info.Length > UserOptions.DebugLogSize * 1048576L)
						info.Delete();
					File.AppendAllText(logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + message + Environment.NewLine);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Opens a scan file (asking for one when fileName is null) and returns its ComputerScan
		/// items with their passwords restored; empty when cancelled, never null.
		/// </summary>
		internal static ArrayList FileOpen(string fileName)
		{
			ArrayList scans = new ArrayList();
			if (fileName == null)
				fileName = AskFileName(new OpenFileDialog(), ScanFilter);
			if (fileName == null)
				return scans;
			WriteToDebugFile("Opening scan file " + fileName);
			using (FileStream stream = File.OpenRead(fileName))
			{
				scans.AddRange((ICollection)new BinaryFormatter().Deserialize(stream));
			}
			foreach (ComputerScan scan in scans)
				scan.RestorePassword();
			currentFileName = fileName;
			return scans;
		}

		/// <summary>
		/// Saves the scans to the current file, or asks for a name when there is none.
		/// </summary>
		internal static void SaveFile(List<ComputerScan> scans)
		{
			if (currentFileName == null)
				SaveFileAs(scans);
			else
				WriteScanFile(scans, currentFileName);
		}

		/// <summary>
		/// Asks for a file name, saves the scans there and makes it the current file.
		/// </summary>
		internal static void SaveFileAs(List<ComputerScan> scans)
		{
			string fileName = AskFileName(new SaveFileDialog(), ScanFilter);
			if (fileName == null)
				return;
			WriteScanFile(scans, fileName);
			currentFileName = fileName;
		}

		/// <summary>
		/// Serializes the scan list; passwords go along (encrypted) only when the user keeps them.
		/// </summary>
		private static void WriteScanFile(List<ComputerScan> scans, string fileName)
		{
			WriteToDebugFile("Saving scan file " + fileName);
			if (MainForm.PreservePasswords)
			{
				foreach (ComputerScan scan in scans)
					scan.PreservePassword();
			}
			using (FileStream stream = File.Create(fileName))
			{
				new BinaryFormatter().Serialize(stream, scans);
			}
		}

		/// <summary>
		/// Reads a text file of computer names, one a line (asking for the file when fileName is
		/// null), as ComputerToScan items; never null.
		/// </summary>
		internal static ArrayList OpenBulkNodes(string fileName)
		{
			ArrayList nodes = new ArrayList();
			if (fileName == null)
				fileName = AskFileName(new OpenFileDialog(), TextFilter);
			if (fileName != null)
			{
				foreach (string line in File.ReadAllLines(fileName))
				{
					if (line.Trim().Length > 0)
						nodes.Add(new ComputerToScan { ComputerName = line.Trim() });
				}
			}
			return nodes;
		}

		/// <summary>
		/// Asks for a file name and writes the text (null writes an empty file).
		/// </summary>
		internal static void SaveTextFile(string text)
		{
			string fileName = AskFileName(new SaveFileDialog(), TextFilter);
			if (fileName != null)
				File.WriteAllText(fileName, text);
		}

		/// <summary>
		/// Asks for a licence file and returns its lines; empty when cancelled.
		/// </summary>
		internal static ArrayList OpenLicense()
		{
			string fileName = AskFileName(new OpenFileDialog(), "License Files (*.lic)|*.lic|All Files (*.*)|*.*");
			return fileName == null ? new ArrayList() : new ArrayList(File.ReadAllLines(fileName));
		}

		/// <summary>
		/// A new empty temporary file.
		/// </summary>
		internal static string GetTempFileName()
		{
			return Path.GetTempFileName();
		}

		/// <summary>
		/// Asks where to save an Excel export; null when cancelled.
		/// </summary>
		internal static string AskSaveFileName()
		{
			return AskFileName(new SaveFileDialog(), "Excel XML Workbook (*.xml)|*.xml|All Files (*.*)|*.*");
		}

		/// <summary>
		/// Writes the grid as it is now (column titles, then the data rows, rows with differences
		/// marked) as a SpreadsheetML table to a temporary file, and returns its path.
		/// </summary>
		internal static string ExportToTempExcelFile(GridControl grid)
		{
			string fileName = Path.GetTempFileName();
			using (XmlWriter writer = XmlWriter.Create(fileName))
			{
				writer.WriteStartElement("", "Table", SS);
				writer.WriteAttributeString("xmlns", "ss", null, SS);
				writer.WriteStartElement("", "Row", SS);
				foreach (Column column in grid.Columns)
					WriteCell(writer, column.Title, "head");
				writer.WriteEndElement();
				foreach (Xceed.Grid.DataRow row in grid.DataRows)
				{
					writer.WriteStartElement("", "Row", SS);
					foreach (Cell cell in row.Cells)
						WriteCell(writer, cell.Value, string.IsNullOrEmpty(row.ErrorDescription) ? null : "diff");
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			return fileName;
		}

		/// <summary>
		/// One text cell, with a style of the workbook's Styles when given.
		/// </summary>
		private static void WriteCell(XmlWriter writer, object value, string style)
		{
			writer.WriteStartElement("", "Cell", SS);
			if (style != null)
				writer.WriteAttributeString("ss", "StyleID", SS, style);
			writer.WriteStartElement("", "Data", SS);
			writer.WriteAttributeString("ss", "Type", SS, "String");
			writer.WriteString(value == null ? "" : value.ToString());
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Joins the temporary tables into one SpreadsheetML workbook, a worksheet each, named after
		/// sheetNames, and deletes them. Not interactive: writes exactly to fileName. Interactive:
		/// asks for a name when fileName is null, and opens the workbook when LaunchExcelAfterExport
		/// is on.
		/// </summary>
		internal static void CombineExcelWorksheets(ArrayList tempPaths, ArrayList sheetNames, bool interactive, string fileName)
		{
			try
			{
				if (interactive && fileName == null)
					fileName = AskSaveFileName();
				if (fileName == null)
					return;
				WriteToDebugFile("Exporting " + tempPaths.Count + " worksheets to " + fileName);
				List<string> usedNames = new List<string>();
				using (XmlWriter writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true }))
				{
					writer.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
					writer.WriteStartElement("", "Workbook", SS);
					writer.WriteAttributeString("xmlns", "ss", null, SS);
					writer.WriteStartElement("", "Styles", SS);
					WriteStyle(writer, "head", "Bold", "1");
					WriteStyle(writer, "diff", "Color", "#FF0000");
					writer.WriteEndElement();
					for (int i = 0; i < tempPaths.Count; i++)
					{
						writer.WriteStartElement("", "Worksheet", SS);
						writer.WriteAttributeString("ss", "Name", SS, SheetName((string)sheetNames[i], usedNames));
						using (XmlReader reader = XmlReader.Create((string)tempPaths[i]))
						{
							reader.MoveToContent();
							writer.WriteNode(reader, false);
						}
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				if (interactive && UserOptions.LaunchExcelAfterExport)
					Process.Start(fileName);
			}
			catch (Win32Exception ex)
			{
				WriteToDebugFile("Unable to open the exported workbook: " + ex.Message);
			}
			finally
			{
				foreach (string tempPath in tempPaths)
					File.Delete(tempPath);
			}
		}

		/// <summary>
		/// A named cell style that sets one font attribute.
		/// </summary>
		private static void WriteStyle(XmlWriter writer, string id, string fontAttribute, string value)
		{
			writer.WriteStartElement("", "Style", SS);
			writer.WriteAttributeString("ss", "ID", SS, id);
			writer.WriteStartElement("", "Font", SS);
			writer.WriteAttributeString("ss", fontAttribute, SS, value);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// A worksheet name Excel accepts: none of []:*?/\, at most 31 characters, and unique in
		/// the workbook (ignoring case) by a " (n)" suffix.
		/// </summary>
		private static string SheetName(string name, List<string> usedNames)
		{
			string clean = Regex.Replace(name ?? "", @"[\[\]:*?/\\]", "_");
			if (clean.Length == 0)
				clean = "Sheet";
			string result = clean.Length > 31 ? clean.Substring(0, 31) : clean;
			for (int n = 2; usedNames.Contains(result.ToUpperInvariant()); n++)
			{
				string suffix = " (" + n + ")";
				result = clean.Substring(0, Math.Min(clean.Length, 31 - suffix.Length)) + suffix;
			}
			usedNames.Add(result.ToUpperInvariant());
			return result;
		}

		/// <summary>
		/// Asks for a file name and writes every scan's categories and rows to it as XML.
		/// </summary>
		internal static void SaveXml(List<ComputerScan> scans)
		{
			string fileName = AskFileName(new SaveFileDialog(), XmlFilter);
			if (fileName == null)
				return;
			WriteToDebugFile("Exporting XML to " + fileName);
			using (XmlWriter writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true }))
			{
				writer.WriteStartElement("SysCompare");
				foreach (ComputerScan scan in scans)
				{
					writer.WriteStartElement("Computer");
					writer.WriteAttributeString("Name", scan.Name);
					writer.WriteAttributeString("Scanned", scan.ScannedTime.ToString("s"));
					List<WMIQuery> queries = new List<WMIQuery> { scan.OSInfo, scan.HardwareInfo, scan.Processors, scan.PhysicalMemory,
						scan.DiskDrives, scan.NetworkAdapters, scan.PnpDevices, scan.ProblemDevices, scan.SystemDrivers, scan.UnsignedDrivers,
						scan.PrintDrivers, scan.PageFiles, scan.EnvironmentVariables, scan.WinDebug, scan.Services, scan.Processes,
						scan.StartupApps, scan.Shares, scan.Patches, scan.SoftwareUpdates, scan.InstalledApplications, scan.OSOptionalFeatures,
						scan.ServerFeatures, scan.RegisteredDLLs, scan.GroupPolicyObjects, scan.LocalUserGroups };
					queries.AddRange(scan.CustomQueriesCollection.Values);
					queries.AddRange(scan.CustomRegistryQueriesCollection.Values);
					queries.AddRange(scan.ExpertsCollection.Values);
					foreach (WMIQuery query in queries)
					{
						writer.WriteStartElement("Category");
						writer.WriteAttributeString("Name", query.QueryName);
						IEnumerable rows = query.ArrayOfResults.Count > 0 ? (IEnumerable)query.ArrayOfResults : new[] { query.Results };
						foreach (Dictionary<string, string> row in rows)
						{
							writer.WriteStartElement("Row");
							foreach (KeyValuePair<string, string> property in row)
							{
								writer.WriteStartElement("Property");
								writer.WriteAttributeString("Name", property.Key);
								writer.WriteString(property.Value);
								writer.WriteEndElement();
							}
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Shows an open or save dialog; the chosen file, or null when cancelled.
		/// </summary>
		private static string AskFileName(FileDialog dialog, string filter)
		{
			using (dialog)
			{
				dialog.Filter = filter;
				return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
			}
		}
	}
}
