// Stand-in for the CAD host's Tekla.Structures.Catalogs.CatalogHandler: the profile catalog of the open model, read
// from "profiles.txt" in the folder of the XS_PROFDB option, else in the model folder. One profile a line:
// "L;<name>;<type>;<subtype>[;<symbol>=<value>...]" for a library profile, "P;<prefix>;..." for a parametric one,
// with the type and subtype names of ProfileItem; '#' starts a comment line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Tekla.Structures.Model;

namespace Tekla.Structures.Catalogs
{
    public class CatalogHandler
    {
        private readonly ModelState model = ModelState.Current;

        public bool GetConnectionStatus() => model.IsOpen;

        public ProfileItemEnumerator GetLibraryProfileItems() => new ProfileItemEnumerator(Read("L"));

        public ProfileItemEnumerator GetParametricProfileItems() => new ProfileItemEnumerator(Read("P"));

        /// <summary>
        /// The user property definitions from "userproperties.txt", found as the model's files are. One a line:
        /// "&lt;name&gt;;&lt;label&gt;;&lt;TYPE_INT|TYPE_DOUBLE|TYPE_STRING&gt;;&lt;field type&gt;;&lt;object types, comma-separated&gt;[;&lt;value&gt;=&lt;text&gt;...]",
        /// with the names of PropertyTypeEnum, UserPropertyFieldTypeEnum and CatalogObjectTypeEnum; a line with an unknown
        /// name is skipped.
        /// </summary>
        public UserPropertyItemEnumerator GetUserPropertyItems()
        {
            var items = new List<UserPropertyItem>();
            var file = model.IsOpen ? model.FindFile("userproperties.txt") : null;
            if (file == null) return new UserPropertyItemEnumerator(items);
            foreach (var fields in File.ReadAllLines(file).Where(l => !l.StartsWith("#")).Select(l => l.Split(';')))
            {
                if (fields.Length < 5 || fields[0].Trim().Length == 0
                    || !Enum.TryParse(fields[2].Trim(), out PropertyTypeEnum type)
                    || !Enum.TryParse(fields[3].Trim(), out UserPropertyFieldTypeEnum fieldType)) continue;
                var item = new UserPropertyItem { Name = fields[0].Trim(), Label = fields[1].Trim(), Type = type, FieldType = fieldType };
                foreach (var name in fields[4].Split(',').Select(n => n.Trim()).Where(n => n.Length > 0))
                {
                    if (!Enum.TryParse(name, out CatalogObjectTypeEnum objectType)) { item = null; break; }
                    item.ObjectTypes.Add(objectType);
                }
                if (item == null) continue;
                foreach (var option in fields.Skip(5).Select(f => f.Split(new[] { '=' }, 2)).Where(o => o.Length == 2))
                {
                    if (int.TryParse(option[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value))
                        item.Options.Add(new KeyValuePair<int, string>(value, option[1].Trim()));
                }
                items.Add(item);
            }
            return new UserPropertyItemEnumerator(items);
        }

        private List<ProfileItem> Read(string kind)
        {
            var folder = model.ModelPath;
            TeklaStructuresSettings.GetAdvancedOption("XS_PROFDB", ref folder);
            var file = Path.Combine(folder, "profiles.txt");
            var items = new List<ProfileItem>();
            if (!model.IsOpen || !File.Exists(file)) return items;
            foreach (var fields in File.ReadAllLines(file).Where(l => !l.StartsWith("#")).Select(l => l.Split(';')))
            {
                if (fields.Length < 4 || fields[0].Trim() != kind) continue;
                ProfileItem item = kind == "L" ? new LibraryProfileItem { ProfileName = fields[1].Trim() } : (ProfileItem)new ParametricProfileItem { ProfilePrefix = fields[1].Trim() };
                item.ProfileItemType = Enum.TryParse(fields[2].Trim(), out ProfileItem.ProfileItemTypeEnum type) ? type : ProfileItem.ProfileItemTypeEnum.PROFILE_UNKNOWN;
                item.ProfileItemSubType = Enum.TryParse(fields[3].Trim(), out ProfileItem.ProfileItemSubTypeEnum subType) ? subType : ProfileItem.ProfileItemSubTypeEnum.PROFILE_UNKNOWN;
                foreach (var parameter in fields.Skip(4).Select(f => f.Split('=')).Where(p => p.Length == 2))
                {
                    item.aProfileItemParameters.Add(new ProfileItemParameter { Symbol = parameter[0].Trim(), Value = double.Parse(parameter[1], CultureInfo.InvariantCulture) });
                }
                items.Add(item);
            }
            return items;
        }
    }
}
