/*
 * Lists selection filter files (*.SObjGrp) from the model's Attributes folder and then from the
 * folders named by the XS_PROJECT, XS_FIRM and XS_SYSTEM advanced options, in that order. It can
 * also copy a chosen filter into the model's Attributes folder. FilterHandler fixes the model
 * folder path once, at construction, from the model open at that time, and FilterData pairs a
 * filter name with the full path of its file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tekla.Structures;
using Tekla.Structures.Model;

namespace InsertExportReferenceModels
{
	public class FilterHandler
	{
		private const string DotFilter = ".SObjGrp";
		private readonly string attriFolder;

		public FilterHandler()
		{
			// attriFolder is always null at this point, so the path is always taken from the
			// current model.
			if (string.IsNullOrEmpty(attriFolder))
			{
				var model = new Model();
				string folder = model.GetInfo().ModelPath;
				attriFolder = folder + "\\Attributes";
			}
		}

		/// <summary>
		/// Gets the filters.
		/// </summary>
		/// <returns>Returns filter list</returns>
		public List<FilterData> GetFilters()
		{
			var filters = new List<FilterData>();
			//model filters
			if (!Directory.Exists(attriFolder))
			{
				try
				{
					Directory.CreateDirectory(attriFolder);
				}
				catch (Exception)
				{
				}
			}
			CollectFilters(attriFolder, ref filters);

			//project filters
			string projectFilterPath = string.Empty;
			TeklaStructuresSettings.GetAdvancedOption("XS_PROJECT", ref projectFilterPath);
			if (!string.IsNullOrEmpty(projectFilterPath))
			{
				CollectFilters(projectFilterPath, ref filters);
			}

			//master filters
			string masterFilters = string.Empty;
			TeklaStructuresSettings.GetAdvancedOption("XS_FIRM", ref masterFilters);
			if (!string.IsNullOrEmpty(masterFilters))
			{
				CollectFilters(masterFilters, ref filters);
			}

			//system filters
			string systemFilters = string.Empty;
			TeklaStructuresSettings.GetAdvancedOption("XS_SYSTEM", ref systemFilters);
			// XS_SYSTEM may hold several folders separated by ';'. An empty option yields one
			// empty entry, which fails the existence check and is skipped.
			var parts = systemFilters.Split(';');
			foreach (string part in parts)
			{
				if (!Directory.Exists(part)) continue;
				CollectFilters(part, ref filters);
			}
			
			return filters;
		}

		/// <summary>
		/// Handles the filter check.
		/// </summary>
		/// <param name="filterData">The filter data.</param>
		public void HandleFilterCheck(FilterData filterData)
		{
			string attriFile = attriFolder + "\\" + filterData.Filter + DotFilter;
			
			// An existing file of that name is kept, so a filter found in the model folder is
			// never overwritten; copy errors are ignored.
			if (!File.Exists(attriFile))
			{
				try
				{
					File.Copy(filterData.Path, attriFile);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Collects the filters.
		/// </summary>
		/// <param name="folder">The folder.</param>
		/// <param name="list">The list.</param>
		private void CollectFilters(string folder, ref List<FilterData> list)
		{
			if(!Directory.Exists(folder)) return;
			
			var modelInfo = new DirectoryInfo(folder);
			FileInfo[] files = modelInfo.GetFiles("*.SObjGrp");
			
			foreach (var file in files)
			{
				// The filter name is the file name with its extension removed, so "steel.SObjGrp"
				// gives "steel".
				var filter = file.Name.Replace(file.Extension, string.Empty);
				var infoFile = file.FullName;
				
				var filterData = new FilterData(filter, infoFile);

				if ( !list.Contains(filterData) ) list.Add(filterData);
			}
		}
	}
	
	public class FilterData
	{
		public FilterData(string filter, string path)
		{
			Filter = filter;
			Path = path;
		}
		
		public string Filter { get; set; }

		public string Path { get; set; }
	}
}
