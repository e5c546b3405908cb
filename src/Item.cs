/*
 * Represents one inventory item with its id, display name, type tags and icons, plus a named group
 * of items. Icon images come from each type's enum name through IconPath and CreateIcons. The
 * id-only constructor instead takes its name from Items.Names and leaves the types empty with no
 * icons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static UnMetalSaveManager.Items;

namespace UnMetalSaveManager
{
    public class Item
    {
        public string? Name { get; set; }
        public int Id { get; set; }
        public Types[] Types { get; set; }
        public List<System.Windows.Media.Imaging.BitmapImage>? Icons { get; set; }
        public Item(int id)
        {
            Id = id;
            Name = Items.Names[Id];
            Types = new Types[] { };
        }
        public Item(int id, string name, Types type)
        {
            Id = id;
            Name = name;
            Types = new Types[] { type };
            // Example: Types.Weapon yields one image loaded from "/Icons/ItemType.Weapon.png".
            Icons = CreateIcons(Types.Select(x => IconPath(x)));
        }
        public Item(int id, string name, params Types[] types)
        {
            Id = id;
            Name = name;
            Types = types;
            Icons = CreateIcons(Types.Select(x => IconPath(x)));
        }
        
        /// <summary>
        /// Enum.GetName returns null for a value outside Types, which gives "/Icons/ItemType..png".
        /// </summary>
        public static string IconPath(Types type) { return IconPath(Enum.GetName(typeof(Items.Types), type)); }
        public static string IconPath(string type) { return $"/Icons/ItemType.{type}.png"; }
        public static List<System.Windows.Media.Imaging.BitmapImage> CreateIcons(IEnumerable<string> paths)
        {
            var list = new List<System.Windows.Media.Imaging.BitmapImage>();
            foreach (var path in paths)
            {
                // UriKind.Relative makes an absolute path throw UriFormatException here.
                list.Add(new System.Windows.Media.Imaging.BitmapImage(new Uri(path, UriKind.Relative)));
            }
            return list;
        }
    }

    public class ItemGroup
    {
        public string Name { get; set; }
        public List<Item> Items { get; set; }
        public string Icon { get; set; }

        public ItemGroup(string name, List<Item> items)
        {
            Name = name;
            Items = items;
            // Stores only a path string built from the group name, not a loaded image.
            Icon = Item.IconPath(name);
        }
    }
}
