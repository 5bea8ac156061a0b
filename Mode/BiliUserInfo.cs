/*
 * Holds one user's profile as settable properties with no logic or validation, so strings start as
 * null and numbers as 0 until set.
 */
namespace Mode
{
    public class BiliUserInfo
    {
        public int Mid { get; set; }

        public string UName { get; set; }

        public string Face { get; set; }

        public int Scores { get; set; }

        public int Coins { get; set; }

        public int BCoins { get; set; }

        public string Sign { get; set; }

        /// <summary>
        /// Jointime is the only long-typed property; the other numeric values are int.
        /// </summary>
        public long Jointime { get; set; }

        /// <summary>
        /// The Level_Info_ prefix flattens four related level values onto this class instead of a
        /// nested type.
        /// </summary>
        public int Level_Info_Next_EXP { get; set; }

        public int Level_Info_Current_Level { get; set; }

        public int Level_Info_Current_Min { get; set; }

        public int Level_Info_Current_EXP { get; set; }

        public int VipType { get; set; }

        public int VipStatus { get; set; }

        public int Nameplate_Nid { get; set; }

        public string Nameplate_Name { get; set; }

        public string Nameplate_Image { get; set; }

        public string Nameplate_Image_Small { get; set; }

        /// <summary>
        /// Unlike Nameplate_Nid, level and condition are strings here, so they are not compared
        /// numerically.
        /// </summary>
        public string Nameplate_Level { get; set; }

        public string Nameplate_Condition { get; set; }

        public string UserStatus { get; set; }

        public int Official_Verify_Type { get; set; }

        public string Official_Verify_Desc { get; set; }
    }
}
