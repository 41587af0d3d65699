/*
 * Pairs a street name with an integer bonus and a word count, and compares equal to a plain string
 * holding the same name.
 */
namespace DORRELIO.WelveNia.TM5
{
    internal class streetNameItem
    {
        public string name;
        public int bonus;
        public int wordCount;

        public streetNameItem(string Name, int Bonus)
        {
            name = Name;
            bonus = Bonus;
        }

        /// <summary>
        /// Only a string equal to name matches, so another streetNameItem never compares equal
        /// here, even when it has the same name.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is string && (string)obj == name)
            {
                return true;
            }
            return false;
        }
    }
}
