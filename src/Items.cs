/*
 * Builds one shared catalogue of game items keyed by the numeric Ids enum, and holds static lookup
 * tables over those ids. The first read of Instance runs the private constructor once. It walks
 * every Ids value, makes an Item whose Name is the Names entry at the same position, and files it
 * in both All and the dictionary behind FromId. Ids, Types and Names are linked by position and by
 * member name: Ids values index Names, and Types member names become icon file names through
 * Item.IconPath. The weapon, equip and combine lists are static, so they need no instance.
 */
using System;
using System.Collections.Generic;

namespace UnMetalSaveManager
{
    public class Items
    {
        /// <summary>
        /// Private, so a populated catalogue is reached only through Instance. Because it runs
        /// inside the Lazy factory, reading Instance from here would make Lazy throw
        /// InvalidOperationException.
        /// </summary>
        private Items()
        {
            // Enum.GetValues returns values sorted by number, so All ends up in id order with None
            // first.
            foreach (var id in Enum.GetValues(typeof(Ids)))
            {
                // This constructor sets only Id and Name, so catalogue items have an empty Types
                // array and null Icons. An Ids member with no matching Names entry makes Names[id]
                // throw ArgumentOutOfRangeException.
                var item = new Item((int)id);
                All.Add(item);
                // Dictionary.Add throws on a repeated key. The enum values here are implicit and
                // therefore distinct, so each id is added exactly once.
                ItemDictionary.Add((int)id, item);
            }
        }

        /// <summary>
        /// Members take implicit values counting up from 0, so a member's position is its numeric
        /// id. Inserting or reordering members shifts every later id and breaks the match with
        /// Names and with any number already saved from it.
        /// </summary>
        public enum Ids
        {
            /// <summary>
            /// Value 0 pairs with the null first entry of Names, so Item(0) gets a null Name.
            /// </summary>
            None,
            ToiletPaper,
            RawMeat,
            /// <summary>
            /// Gun has value 3, and Names[3] is "Gun", which shows the position rule at work.
            /// </summary>
            Gun,
            Grenade,
            Rocket,
            RustyWire,
            Cigarettes,
            CellKey,
            Photographs,
            UnencryptedRadio,
            FirstAidKit,
            Mop,
            Rope,
            WoodenPlatform,
            Card1,
            SeveredArm,
            Files,
            Card2,
            AntiThermalSuit,
            MetalDetector,
            Card3,
            BoltCutter,
            Circuit,
            HalfOfACoin,
            AntiRadSuit,
            Card5,
            HelicopterKey,
            Map,
            Card4,
            EncryptedRadio,
            CellKeyUnused,
            Hook,
            RopeWithHook,
            Gum,
            WristWatch,
            Ring,
            Sunglasses,
            Lighter,
            PlasticDrum,
            FloatingPlatform,
            EmptyBottle,
            Handkerchief,
            Gasoline,
            BottleWithGasoline,
            BottleWithHandkerchief,
            MolotovCocktail,
            CigaretteButt,
            Crowbar,
            Bullets,
            Coin,
            Chloro,
            Form,
            Chloroform,
            Sodium,
            Salt,
            HandkerchiefWithChloroform,
            Water,
            SaltedWater,
            Note,
            Defibrillator,
            Flamethrower,
            BrokenOldFlamethrower,
            EmptyFlamethrower,
            DepletedUraniumBall,
            Eyepatch,
            Stick,
            Slingshot,
            GlassEye,
            Bandages,
            Battery,
            Binoculars,
            RocketLauncher,
            AlphaBuildingMap,
            BasementKey,
            BulletSlot,
            Extinguisher,
            PermissionRequest,
            Tampon,
            SealedPermissionRequest,
            SubmarineKey,
            MiniTorpedo,
            GrenadePack,
            RocketPack,
            Reed,
            String,
            TiedReeds,
            Uniform,
            GuardClone,
            ElectromagneticGrenade,
            PizzaBox,
            SmokingPizzaBox,
            HovercraftKey,
            TenMillionDollars,
            TwentyMillionDollars,
            ThirtyMillionDollars,
            FortyMillionDollars,
            FiftyMillionDollars,
            UnknownCard,
            C1First,
            C1Second,
            C1Third,
            C1Fourth,
            C2First,
            C2Second,
            C3,
            C4,
            C4WithWristwatch,
            EmptyPotty,
            FullPotty,
            NightGoggles,
            BulletPack,
            EMGrenadePack,
            KGS185UProtocol,
            Wire,
            MetalClamp,
            WireWithClamps,
            Cassette1,
            Walkman1,
            Cassette2,
            Walkman2,
            Stamina,
            NeedlelessCompass,
            Needle,
            Compass,
            BulletproofVest,
            GrenadeSlot,
            BloodBag,
            Sword,
            UsedToiletPaper,
            UnepicsDragonWhelp,
            GhostsDrone,
            /// <summary>
            /// This is the last member; a new item added after it needs its display string appended
            /// at the end of Names.
            /// </summary>
            GodModeArtifact
        };
        /// <summary>
        /// Item.IconPath turns each member name into an icon path, so Types.Passive maps to
        /// "/Icons/ItemType.Passive.png". Renaming a member changes which file is looked up.
        /// </summary>
        public enum Types
        {
            None,
            Weapon,
            Usable,
            Wearable,
            Combinable,
            Passive,
            Unusable,
            NotUsed,
            Chapter1,
            Chapter2,
            Chapter3,
            Chapter4,
            Chapter5,
            Chapter6,
            Chapter7,
            Chapter8,
            Chapter9,
            Chapter10
        };
        /// <summary>
        /// Filled once, in id order, by the constructor. It holds the same Item objects that
        /// ItemDictionary maps.
        /// </summary>
        public List<Item> All = new List<Item>();
        /// <summary>
        /// Maps the int id to the Item instance also stored in All, giving FromId a direct lookup
        /// instead of a list scan.
        /// </summary>
        Dictionary<int, Item> ItemDictionary = new Dictionary<int, Item>();

        /// <summary>
        /// Casts the enum to its int value and defers to the int overload, so FromId(Ids.Gun) is
        /// the same as FromId(3).
        /// </summary>
        public Item FromId(Ids id) { return FromId((int)id); }
        public Item FromId(int id)
        {
            Item item;
            // TryGetValue leaves item null when the id is absent, so an unknown id such as -1
            // returns null instead of throwing.
            ItemDictionary.TryGetValue(id, out item);
            return item;
        }

        /// <summary>
        /// Every caller shares the single catalogue that lazy builds on first access.
        /// </summary>
        public static Items Instance { get { return lazy.Value; } }
        /// <summary>
        /// Lazy's default thread-safety mode lets only one thread run the factory, even when
        /// several threads read Instance at once.
        /// </summary>
        private static readonly Lazy<Items> lazy = new Lazy<Items>(() => new Items());

        /// <summary>
        /// These static lists keep their entries in the order written, not enum order. WeaponIds
        /// starts with Slingshot although Gun has the lower id.
        /// </summary>
        static public List<Ids> WeaponIds = new List<Ids>
        {
            Ids.Slingshot,
            Ids.Gun,
            Ids.Flamethrower,
            Ids.MolotovCocktail,
            Ids.Grenade,
            Ids.RocketLauncher,
            Ids.ElectromagneticGrenade
        };
        /// <summary>
        /// An id can appear in more than one list; WristWatch is in this list and in CombineIds.
        /// </summary>
        static public List<Ids> UsefulEquipIds = new List<Ids>
        {
            Ids.ToiletPaper,
            Ids.RawMeat,
            Ids.RustyWire,
            Ids.Cigarettes,
            Ids.CellKey,
            Ids.FirstAidKit,
            Ids.SeveredArm,
            Ids.AntiThermalSuit,
            Ids.MetalDetector,
            Ids.BoltCutter,
            Ids.AntiRadSuit,
            Ids.Map,
            Ids.RopeWithHook,
            Ids.WristWatch,
            Ids.Ring,
            Ids.Sunglasses,
            Ids.Lighter,
            Ids.FloatingPlatform,
            Ids.Coin,
            Ids.Chloroform,
            Ids.GlassEye,
            Ids.Bandages,
            Ids.Binoculars,
            Ids.AlphaBuildingMap,
            Ids.BasementKey,
            Ids.PermissionRequest,
            Ids.SubmarineKey,
            Ids.String,
            Ids.GuardClone,
            Ids.PizzaBox,
            Ids.HovercraftKey,
            Ids.C4WithWristwatch,
            Ids.EmptyPotty,
            Ids.KGS185UProtocol,
            Ids.WireWithClamps,
            Ids.Compass,
            Ids.BloodBag,
            Ids.UnepicsDragonWhelp,
            Ids.GhostsDrone,
            Ids.GodModeArtifact,
        };
        /// <summary>
        /// UnencryptedRadio is in this list and also in CombineIds.
        /// </summary>
        static public List<Ids> OtherEquipIds = new List<Ids>
        {
            Ids.Photographs,
            Ids.UnencryptedRadio,
        };
        /// <summary>
        /// Lists ingredient ids. The products named in the trailing comments, MolotovCocktail,
        /// FloatingPlatform and C4WithWristwatch, are not here; they appear in WeaponIds or
        /// UsefulEquipIds.
        /// </summary>
        static public List<Ids> CombineIds = new List<Ids>
        {
            Ids.Handkerchief, // recipe for MolotovCocktail
            Ids.UnencryptedRadio,
            Ids.Circuit,
            Ids.Eyepatch,
            Ids.Stick,
            Ids.Gasoline, // recipe for MolotovCocktail
            Ids.PlasticDrum, // recipe for FloatingPlatform
            Ids.WoodenPlatform, // recipe for FloatingPlatform
            Ids.BrokenOldFlamethrower,
            Ids.EmptyFlamethrower,
            Ids.Chloro,
            Ids.Form,
            Ids.Water,
            Ids.Sodium,
            Ids.Salt,
            Ids.NeedlelessCompass,
            Ids.Needle,
            Ids.Reed,
            Ids.TiedReeds,
            Ids.Uniform,
            Ids.Extinguisher,
            Ids.Wire,
            Ids.MetalClamp,
            Ids.C1First,
            Ids.C1Second,
            Ids.C1Third,
            Ids.C1Fourth,
            Ids.C2First,
            Ids.C2Second,
            Ids.C3,
            Ids.C4,
            Ids.WristWatch // recipe for C4WithWristwatch
        };

        /// <summary>
        /// Indexed by Ids value: entry n is the display name of the member whose value is n, with
        /// null for None. Item(int) reads this list directly, so it must keep the same order as Ids
        /// and at least as many entries. Some names differ from the member spelling; for example,
        /// Ids.HelicopterKey reads "Key (Helicopter)".
        /// </summary>
        static public List<string> Names = new List<string>
        {
            null,
            "Toilet Paper",
            "Raw Meat",
            "Gun",
            "Grenade",
            "Rocket",
            "Rusty Wire",
            "Cigarettes",
            "Cell Key",
            "Photographs",
            "Unencrypted Radio",
            "First Aid Kit",
            "Mop",
            "Rope",
            "Wooden Platform",
            "Card 1",
            "Severed Arm",
            "Files",
            "Card 2",
            "Anti Thermal Suit",
            "Metal Detector",
            "Card 3",
            "Bolt Cutter",
            "Circuit",
            "Half Of A Coin",
            "Anti-Rad Suit",
            "Card 5",
            "Key (Helicopter)",
            "Map",
            "Card 4",
            "Encrypted Radio",
            "Cell Key (unused)",
            "Hook",
            "Rope With Hook",
            "Gum",
            "Wrist Watch",
            "Ring",
            "Sunglasses",
            "Lighter",
            "Plastic Drum",
            "Floating Platform",
            "Empty Bottle",
            "Handkerchief",
            "Gasoline",
            "Bottle With Gasoline",
            "Bottle With Handkerchief",
            "Molotov Cocktail",
            "Cigarette Butt",
            "Crowbar",
            "Bullets",
            "Coin",
            "Chloro",
            "Form",
            "Chloroform",
            "Sodium",
            "Salt",
            "Handkerchief With Chloroform",
            "Water",
            "Salted Water",
            "Note",
            "Defibrillator",
            "Flamethrower",
            "Broken Old Flamethrower",
            "Empty Flamethrower",
            "Depleted Uranium Ball",
            "Eyepatch",
            "Stick",
            "Slingshot",
            "GlassEye",
            "Bandages",
            "Battery",
            "Binoculars",
            "Rocket Launcher",
            "Alpha Building Map",
            "Basement Key",
            "Bullet Slot",
            "Extinguisher",
            "Permission Request",
            "Tampón",
            "Sealed Permission Request",
            "Submarine Key",
            "Mini-Torpedo",
            "Grenade Pack",
            "Rocket Pack",
            "Reed",
            "String",
            "Tied Reeds",
            "Uniform",
            "Guard Clone",
            "Electromagnetic Grenade",
            "Pizza Box",
            "Smoking PizzaBox",
            "Hovercraft Key",
            "Ten Million Dollars",
            "Twenty Million Dollars",
            "Thirty Million Dollars",
            "Forty Million Dollars",
            "Fifty Million Dollars",
            "Unknown Card",
            "C1 (1)",
            "C1 (2)",
            "C1 (3)",
            "C1 (4)",
            "C2 (1)",
            "C2 (2)",
            "C3",
            "C4",
            "C4 With Wristwatch",
            "Empty Potty",
            "Full Potty",
            "Night Goggles",
            "Bullet Pack",
            "EM Grenade Pack",
            "KGS-185/U Protocol",
            "Wire",
            "Metal Clamp",
            "Wire With Clamps",
            "Cassette (1)",
            "Walkman (1)",
            "Cassette (2)",
            "Walkman (2)",
            "Stamina",
            "Needleless Compass",
            "Needle",
            "Compass",
            "Bulletproof Vest",
            "Grenade Slot",
            "Blood Bag",
            "Sword",
            "Used Toilet Paper",
            "Unepic's Dragon Whelp",
            "Ghost's Drone",
            "God Mode Artifact",
        };
    }
}
