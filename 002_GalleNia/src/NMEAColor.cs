/*
 * Pairs a brush with a display name, and bases equality, hashing and text on the name alone, so
 * two instances with the same name match in collections and show the same label.
 */
using System.Windows.Media;

namespace GalleNia
{
    public class NMEAColor
    {
        public string Name { get; set; }
        public SolidColorBrush Color { get; set; }

        public NMEAColor(SolidColorBrush col, string name)
        {
            Color = col;
            Name = name;
        }

        /// <summary>
        /// An instance whose Name is null equals nothing, not even itself; the brushes are never
        /// compared.
        /// </summary>
        public override bool Equals(object rhs)
        {
            NMEAColor nmeaCol = rhs as NMEAColor;

            return nmeaCol != null && Name != null && nmeaCol.Name == Name;
        }

        public override int GetHashCode()
        {
            if (Name != null)
            {
                return Name.GetHashCode();
            }
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
