namespace Azukeru
{
    public class SplitTag
    {
        /// <summary>
        /// Splits the tag box at "," and trims each tag; an empty tag, such as "a,,b", is refused.
        /// </summary>
        public int GetTags(string text, ref string[] tags)
        {
            string[] split = text.Split(',');
            for (int i = 0; i < split.Length; i++)
            {
                split[i] = split[i].Trim();
                if (split[i] == "")
                {
                    return StateList.TAG_INVALID;
                }
            }
            tags = split;
            return StateList.SUCCESS;
        }
    }
}
