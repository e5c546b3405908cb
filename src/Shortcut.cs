using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace UnMetalSaveManager
{
    /// <summary>
    /// One key binding for one item. Item and Key are serialised as XML attributes; the Item object
    /// itself is rebuilt from ItemId on deserialisation.
    /// </summary>
    public class Shortcut : INotifyPropertyChanged
    {
        /// <summary>
        /// 1 to 4 stand for right-stick directions. The digit and letter values equal their ASCII
        /// character codes, so KeyChar can cast Key straight to a char. Example: A = 0x41 gives
        /// "A", and Num5 = 0x35 gives "5".
        /// </summary>
        public enum KeyCodes
        {
            Up = 1,
            Down,
            Left,
            Right,

            Num0 = 0x30,
            Num1,
            Num2,
            Num3,
            Num4,
            Num5,
            Num6,
            Num7,
            Num8,
            Num9,
            A = 0x41,
            B,
            C,
            D,
            E,
            F,
            G,
            H,
            I,
            J,
            K,
            L,
            M,
            N,
            O,
            P,
            Q,
            R,
            S,
            T,
            U,
            V,
            W,
            X,
            Y,
            Z
        }

        private int _key;
        private bool _waitingForKeypress;
        
        [XmlIgnore]
        public Item Item { get; set; }
        [XmlAttribute("Item")]
        public int ItemId { get => Item != null ? Item.Id : -1;
            set
            {
                // Resolves through a different lookup (Items.Instance.FromId) than the int
                // constructor, which indexes SaveManager.Instance.Items.
                Item = Items.Instance.FromId(value);
                OnPropertyChanged("Item");
                OnPropertyChanged("ItemId");
            }
        }
        [XmlIgnore]
        public Items.Types Type { get; set; }
        [XmlAttribute]
        public int Key
        {
            get { return _key; }
            // Raises the change notice for KeyChar, the displayed text, rather than for Key. A
            // binding to Key itself is not notified by this setter.
            set { SetField(ref _key, value, "KeyChar"); }
        }
        [XmlIgnore]
        public bool WaitingForKeypress {
            get { return _waitingForKeypress; }
            set { SetField(ref _waitingForKeypress, value); }
        }
        [XmlIgnore]
        public string KeyChar
        {
            get
            {
                switch (Key)
                {
                    case (int)KeyCodes.Up:
                        return "RS Up";
                    case (int)KeyCodes.Down:
                        return "RS Down";
                    case (int)KeyCodes.Left:
                        return "RS Left";
                    case (int)KeyCodes.Right:
                        return "RS Right";
                    default:
                        // Any value outside 1 to 4 is shown as the character with that code. Key
                        // 0, the default, gives the NUL character, and codes outside the enum
                        // still produce a single character.
                        return ((Char)Key).ToString();
                }
            }
        }
        /// <summary>
        /// Parameterless constructor required by XmlSerializer.
        /// </summary>
        public Shortcut()
        {

        }
        public Shortcut(int itemId, int key)
        {
            // Indexes by position, relying on Items holding each item at the index equal to its
            // id. An id outside 0 to Count-1 throws ArgumentOutOfRangeException. Calling this
            // while SaveManager is still being constructed would re-enter its Lazy.
            this.Item = SaveManager.Instance.Items[itemId];
            this.Key = key;

            // No handler can be attached yet inside the constructor, so these notices reach no
            // listener.
            OnPropertyChanged("Item");
            OnPropertyChanged("Key");
        }
        public Shortcut(Item item, int key)
        {
            this.Item = item;
            this.Key = key;

            OnPropertyChanged("Item");
            OnPropertyChanged("Key");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            // Returns false and raises no notice when the value is unchanged.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Shallow copy: the clone shares the same Item instance, takes the same key, and starts
        /// with WaitingForKeypress false. Type is not copied.
        /// </summary>
        public Shortcut Clone()
        {
            return new Shortcut(this.Item, this.Key);
        }
    }
}
