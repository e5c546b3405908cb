using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnMetalSaveManager
{
    /// <summary>
    /// Process-wide singleton reached through Instance; construction is deferred until first access
    /// and runs once, guarded by Lazy&lt;T&gt;. The constructor is public, so separate instances
    /// can still be created, each building its own catalogue and loading profiles again.
    /// </summary>
    public class SaveManager
    {
        /// <summary>
        /// The factory runs on the first read of Instance. Any code that runs during construction
        /// and reads Instance again (for example a Shortcut built from an item id while shortcut
        /// profiles load) re-enters the Lazy and throws an InvalidOperationException instead of
        /// recursing.
        /// </summary>
        private static readonly Lazy<SaveManager> _Lazy = new Lazy<SaveManager>(() => new SaveManager());
        /// <summary>
        /// Full catalogue in id order. Each item sits at the index equal to its id, because the
        /// initialiser lists ids 0, 1, 2 and so on without gaps, and Shortcut(int, int) indexes
        /// this list by id. Inserting or removing an entry anywhere but the end shifts every later
        /// item.
        /// </summary>
        public List<Item> Items { get; set; }
        /// <summary>
        /// Filtered copy of Items without NotUsed and Passive entries, sorted by name. Indexes here
        /// do not match item ids.
        /// </summary>
        public List<Item> ItemList { get; set; }
        /// <summary>
        /// Keyed by display name, so names must be unique across Items. A duplicate name makes
        /// ToDictionary throw during construction.
        /// </summary>
        public Dictionary<String, Item> ItemDictionary { get; set; }
        public ObservableCollection<ShortcutProfile> ShortcutProfiles { get; set; }
        public ObservableCollection<Profile> Profiles { get; set; }
        public Profile CurrentProfile { get; set; }
        public ObservableCollection<GameDirectory> GameDirectories { get; set; }
        public GameDirectory CurrentGameDirectory { get; set; }
        public List<ItemGroup> ItemGroups { get; set; } = new List<ItemGroup>();
        /// <summary>
        /// Holds one group per enum value except None, filled in InitialiseItems. A type with no
        /// items still gets an empty group.
        /// </summary>
        public Dictionary<Items.Types, ItemGroup> ItemGroupDictionary { get; set; } = new Dictionary<Items.Types, ItemGroup>();
       
        /// <summary>
        /// Order matters: the catalogue must exist before shortcut profiles load, since they
        /// resolve items against it. Profiles and game directories load afterwards.
        /// </summary>
        public SaveManager()
        {
			// Initialise Items
            InitialiseItems();
			// Load profiles
			Profiles = Profile.LoadAll(Paths.Profiles);
			// Guarantees at least one profile, so CurrentProfile is never null after construction.
			if (Profiles.Count == 0)
			{
				Profiles.Add(new Profile("Default"));
			}
			CurrentProfile = Profiles.First();
			// Load game directories
			GameDirectories = GameDirectory.AvailableDirectories();
			// Appends a hard-coded entry whose SaveDir is "test" after the discovered
			// directories. GameDirectories is therefore never empty here, and
			// CurrentGameDirectory is the first discovered directory, or this entry when none
			// was found.
			GameDirectories.Add(new GameDirectory { SaveDir = "test" });
			// FirstOrDefault yields null only if GameDirectories is empty, which the entry
			// appended above prevents.
			CurrentGameDirectory = GameDirectories.FirstOrDefault();
        }

        /// <summary>
        /// Builds Items, then the derived views ItemList, ItemDictionary and ItemGroups from it,
        /// then loads shortcut profiles that refer to those items. Each Item takes an id, a name
        /// and any number of types; chapter values are tags of the same enum, so an item appears in
        /// both its category groups and its chapter groups.
        /// </summary>
        private void InitialiseItems()
        {
            // Entry 0 has an empty name and type None. It fills index 0 so that list positions
            // line up with ids, and it takes the empty-string key in ItemDictionary. No other
            // entry may have an empty name.
            this.Items = new List<Item>()
            {
                new Item(0, String.Empty, UnMetalSaveManager.Items.Types.None),
				
                new Item(1, "Toilet Paper",               UnMetalSaveManager.Items.Types.Combinable,      UnMetalSaveManager.Items.Types.Usable,             UnMetalSaveManager.Items.Types.Chapter1),
                new Item(2, "Raw Meat",                   UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter2),
                new Item(3, "Gun",                        UnMetalSaveManager.Items.Types.Weapon),
                new Item(4, "Grenade",                    UnMetalSaveManager.Items.Types.Weapon),
                new Item(5, "Rocket",                     UnMetalSaveManager.Items.Types.Unusable),
                new Item(6, "Rusty Wire",                 UnMetalSaveManager.Items.Types.Combinable,      UnMetalSaveManager.Items.Types.Usable,            UnMetalSaveManager.Items.Types.Chapter1, UnMetalSaveManager.Items.Types.Chapter3),
                new Item(7, "Cigarettes",                 UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter1),
                new Item(8, "Cell Key",                   UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter1),
                new Item(9, "Photographs",                UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter9),
                new Item(10, "Unencrypted Radio",          UnMetalSaveManager.Items.Types.Combinable,                  UnMetalSaveManager.Items.Types.Chapter1, UnMetalSaveManager.Items.Types.Chapter2),
                new Item(11, "First Aid Kit",              UnMetalSaveManager.Items.Types.Usable),
                new Item(12, "Mop",                        UnMetalSaveManager.Items.Types.NotUsed),
                new Item(13, "Rope",                       UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter1),
                new Item(14, "Wooden Platform",            UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter3),
                new Item(15, "Card 1",                     UnMetalSaveManager.Items.Types.Passive),
                new Item(16, "Severed Arm",                UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter2),
                new Item(17, "Files",                     UnMetalSaveManager.Items.Types.Usable),
                new Item(18, "Card 2",                     UnMetalSaveManager.Items.Types.Passive),
                new Item(19, "Anti Thermal Suit",          UnMetalSaveManager.Items.Types.Wearable,        UnMetalSaveManager.Items.Types.Usable,            UnMetalSaveManager.Items.Types.Chapter3, UnMetalSaveManager.Items.Types.Chapter4),
                new Item(20, "Metal Detector",             UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter4),
                new Item(21, "Card 3",                     UnMetalSaveManager.Items.Types.Passive),
                new Item(22, "Bolt Cutter",                UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter8, UnMetalSaveManager.Items.Types.Chapter9),
                new Item(23, "Circuit",                    UnMetalSaveManager.Items.Types.Combinable,                  UnMetalSaveManager.Items.Types.Chapter1, UnMetalSaveManager.Items.Types.Chapter2),
                new Item(24, "Half Of A Coin",             UnMetalSaveManager.Items.Types.NotUsed),
                new Item(25, "Anti-Rad Suit",              UnMetalSaveManager.Items.Types.Wearable,        UnMetalSaveManager.Items.Types.Usable,            UnMetalSaveManager.Items.Types.Chapter9),
                new Item(26, "Card 5",                     UnMetalSaveManager.Items.Types.Passive),
                new Item(27, "Key (Helicopter)",           UnMetalSaveManager.Items.Types.NotUsed),
                new Item(28, "Map",                        UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter9),
                new Item(29, "Card 4",                     UnMetalSaveManager.Items.Types.Passive),
                new Item(30, "Encrypted Radio",            UnMetalSaveManager.Items.Types.Unusable),
                new Item(31, "Cell Key (unused)",          UnMetalSaveManager.Items.Types.NotUsed),
                new Item(32, "Hook",                       UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter1),
                new Item(33, "Rope With Hook",             UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter1),
                new Item(34, "Gum",                        UnMetalSaveManager.Items.Types.NotUsed),
                new Item(35, "Wrist Watch",                UnMetalSaveManager.Items.Types.Combinable,      UnMetalSaveManager.Items.Types.Wearable,          UnMetalSaveManager.Items.Types.Chapter10),
                new Item(36, "Ring",                       UnMetalSaveManager.Items.Types.Usable),
                new Item(37, "Sunglasses",                 UnMetalSaveManager.Items.Types.Wearable,                                        UnMetalSaveManager.Items.Types.Chapter9),
                new Item(38, "Lighter",                    UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter1),
                new Item(39, "Plastic Drum",             UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter2),
                new Item(40, "Floating Platform",        UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter2),
                new Item(41, "Empty Bottle",               UnMetalSaveManager.Items.Types.Combinable),
                new Item(42, "Handkerchief",               UnMetalSaveManager.Items.Types.Combinable),
                new Item(43, "Gasoline",                   UnMetalSaveManager.Items.Types.Combinable,      UnMetalSaveManager.Items.Types.Usable,            UnMetalSaveManager.Items.Types.Chapter2, UnMetalSaveManager.Items.Types.Chapter7),
                new Item(44, "Bottle With Gasoline",       UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter2),
                new Item(45, "Bottle With Handkerchief",   UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter2),
                new Item(46, "Molotov Cocktail",           UnMetalSaveManager.Items.Types.Weapon),
                new Item(47, "Cigarette Butt",             UnMetalSaveManager.Items.Types.Usable),
                new Item(48, "Crowbar",                    UnMetalSaveManager.Items.Types.NotUsed),
                new Item(49, "Bullets",                    UnMetalSaveManager.Items.Types.Unusable),
                new Item(50, "Coin",                       UnMetalSaveManager.Items.Types.Usable),
                new Item(51, "Chloro",                     UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter3),
                new Item(52, "Form",                       UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter3),
                new Item(53, "Chloroform",                 UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter3),
                new Item(54, "Sodium",                     UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter3),
                new Item(55, "Salt",                       UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter3),
                new Item(56, "Handkerchief With Chloroform", UnMetalSaveManager.Items.Types.Weapon),
                new Item(57, "Water",                      UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter3),
                new Item(58, "Salted Water",               UnMetalSaveManager.Items.Types.Unusable),
                new Item(59, "Note",                       UnMetalSaveManager.Items.Types.Unusable),
                new Item(60, "Defibrillator",              UnMetalSaveManager.Items.Types.NotUsed),
                new Item(61, "Flamethrower",               UnMetalSaveManager.Items.Types.Weapon),
                new Item(62, "Broken Old Flamethrower",    UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter2),
                new Item(63, "Empty Flamethrower",         UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter2),
                new Item(64, "Depleted Uranium Ball",      UnMetalSaveManager.Items.Types.Unusable),
                new Item(65, "Eyepatch",                   UnMetalSaveManager.Items.Types.Combinable,      UnMetalSaveManager.Items.Types.Wearable,          UnMetalSaveManager.Items.Types.Chapter1),
                new Item(66, "Stick",                      UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter1),
                new Item(67, "Slingshot",                  UnMetalSaveManager.Items.Types.Weapon),
                new Item(68, "Glass Eye",                  UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter3),
                new Item(69, "Bandages",                   UnMetalSaveManager.Items.Types.Usable),
                new Item(70, "Battery",                    UnMetalSaveManager.Items.Types.Unusable),
                new Item(71, "Binoculars",                 UnMetalSaveManager.Items.Types.Usable),
                new Item(72, "Rocket Launcher",            UnMetalSaveManager.Items.Types.Weapon),
                new Item(73, "Alpha Building Map",         UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter3),
                new Item(74, "Basement Key" ,              UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter4),
                new Item(75, "Bullet Slot" ,               UnMetalSaveManager.Items.Types.Passive),
                new Item(76, "Extinguisher" ,              UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter8),
                new Item(77, "Permission Request" ,        UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter5),
                new Item(78, "Tampón" ,                    UnMetalSaveManager.Items.Types.NotUsed),
                new Item(79, "Sealed Permission Request",  UnMetalSaveManager.Items.Types.Unusable),
                new Item(80, "Key (Submarine)" ,           UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter6),
                new Item(81, "Mini-Torpedo" ,              UnMetalSaveManager.Items.Types.Unusable),
                new Item(82, "Grenade Pack" ,              UnMetalSaveManager.Items.Types.NotUsed),
                new Item(83, "Rocket Pack" ,               UnMetalSaveManager.Items.Types.NotUsed),
                new Item(84, "Reed" ,                      UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter8),
                new Item(85, "String" ,                    UnMetalSaveManager.Items.Types.Combinable,    UnMetalSaveManager.Items.Types.Usable,               UnMetalSaveManager.Items.Types.Chapter8, UnMetalSaveManager.Items.Types.Chapter9),
                new Item(86, "Tied Reeds" ,                UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter8),
                new Item(87, "Uniform" ,                   UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter8),
                new Item(88, "Guard Clone" ,               UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter8),
                new Item(89, "Electromagnetic Grenade" ,   UnMetalSaveManager.Items.Types.Weapon),
                new Item(90, "Pizza Box" ,                 UnMetalSaveManager.Items.Types.Usable,       UnMetalSaveManager.Items.Types.Combinable,             UnMetalSaveManager.Items.Types.Chapter8),
                new Item(91, "Smoking Pizza Box",          UnMetalSaveManager.Items.Types.Unusable),
                new Item(92, "Key (Hovercraft)",           UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter7),
                new Item(93, "10 Million Dollars",         UnMetalSaveManager.Items.Types.Unusable),
                new Item(94, "20 Million Dollars",         UnMetalSaveManager.Items.Types.Unusable),
                new Item(95, "30 Million Dollars",         UnMetalSaveManager.Items.Types.Unusable),
                new Item(96, "40 Million Dollars",         UnMetalSaveManager.Items.Types.Unusable),
                new Item(97, "50 Million Dollars",         UnMetalSaveManager.Items.Types.Unusable),
                new Item(98, "Unknown Card",               UnMetalSaveManager.Items.Types.NotUsed),
                new Item(99, "C1 (1)",                     UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter10),
                new Item(100, "C1 (2)",                    UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter10),
                new Item(101, "C1 (3)",                    UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter10),
                new Item(102, "C1 (4)",                    UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter10),
                new Item(103, "C2 (1)",                    UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter10),
                new Item(104, "C2 (2)",                    UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter10),
                new Item(105, "C3",                        UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter10),
                new Item(106, "C4",                        UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter10),
                new Item(107, "C4 With Wristwatch",        UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter10),
                new Item(108, "Empty Potty",               UnMetalSaveManager.Items.Types.Usable),
                new Item(109, "Full Potty",                UnMetalSaveManager.Items.Types.Unusable),
                new Item(110, "Night Goggles",             UnMetalSaveManager.Items.Types.Passive),
                new Item(111, "Bullet Pack",               UnMetalSaveManager.Items.Types.NotUsed),
                new Item(112, "Electromagnetic Grenade Pack", UnMetalSaveManager.Items.Types.NotUsed),
                new Item(113, "KGS-185/U Protocol",        UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter9),
                new Item(114, "Wire",                      UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter9),
                new Item(115, "Metal Clamp",               UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter9),
                new Item(116, "Wire With Clamps",          UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter9),
                new Item(117, "Cassette (1)",              UnMetalSaveManager.Items.Types.NotUsed),
                new Item(118, "Walkman (1)",               UnMetalSaveManager.Items.Types.NotUsed),
                new Item(119, "Cassette (2)",              UnMetalSaveManager.Items.Types.NotUsed),
                new Item(120, "Walkman (2)",               UnMetalSaveManager.Items.Types.NotUsed),
                new Item(121, "Stamina",                   UnMetalSaveManager.Items.Types.Passive),
                new Item(122, "Needleless Compass",        UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter4),
                new Item(123, "Needle",                    UnMetalSaveManager.Items.Types.Combinable,                                      UnMetalSaveManager.Items.Types.Chapter4),
                new Item(124, "Compass",                   UnMetalSaveManager.Items.Types.Usable,                                          UnMetalSaveManager.Items.Types.Chapter4),
                new Item(125, "Bulletproof Vest",          UnMetalSaveManager.Items.Types.Passive),
                new Item(126, "Grenade Slot",              UnMetalSaveManager.Items.Types.Passive),
                new Item(127, "Blood Bag",                 UnMetalSaveManager.Items.Types.Usable),
                new Item(128, "Sword",                     UnMetalSaveManager.Items.Types.NotUsed),
                new Item(129, "Used Toilet Paper",         UnMetalSaveManager.Items.Types.Unusable),

                new Item(130, "Unepic's Dragon Whelp",     UnMetalSaveManager.Items.Types.Usable),
                new Item(131, "Ghost's Drone",             UnMetalSaveManager.Items.Types.Usable),
                new Item(132, "God Mode Artifact",         UnMetalSaveManager.Items.Types.Usable),
            };

            // Create a list of items that are actually usable
            this.ItemList = Items.Where(x => !x.Types.Contains(UnMetalSaveManager.Items.Types.NotUsed))
                .Where(x => !x.Types.Contains(UnMetalSaveManager.Items.Types.Passive))
                .ToList();
            // Ordinal or culture comparison follows string.CompareTo, which is culture-sensitive.
            // A null Name would throw here.
            ItemList.Sort((x, y) => x.Name.CompareTo(y.Name));

            // Create a dictionary of Items
            this.ItemDictionary = Items.ToDictionary(x => x.Name, x => x);
            
            // Enum.GetValues returns the values in ascending numeric order, so ItemGroups follows
            // the enum order. The group name is the enum member name.
            foreach (Items.Types type in Enum.GetValues(typeof(Items.Types)))
            {
                // None marks only the placeholder entry at index 0, so it gets no group.
                if (type.Equals(UnMetalSaveManager.Items.Types.None)) continue; // Skip type 'none'
                ItemGroup group = new ItemGroup(Enum.GetName(typeof(Items.Types), type),
                                                this.Items.Where(x => x.Types.Contains(type)).ToList());
                ItemGroups.Add(group);
                // Dictionary.Add throws on a repeated key. Enum.GetValues can return the same
                // value twice when two members share a number, which would break construction
                // here.
                ItemGroupDictionary.Add(type, group);
            }
			// Load shortcut profiles
			ShortcutProfiles = ShortcutProfile.LoadAll(Paths.ShortcutProfiles, Items);
		}
		
		/// <summary>Returns the singleton instance.</summary>
		public static SaveManager Instance => _Lazy.Value;
    }
}
