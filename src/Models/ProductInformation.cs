using MireTec.DAL;
using System;
using System.Web;

namespace MireTec.Models
{
    /// <summary>
    /// Splits a product description into eight fields joined by '|'. Exactly eight parts are
    /// required; any other count leaves every field as an empty string.
    /// </summary>
    public class ProductInformation
    {
    /// <summary>
    /// tên giống lúa: GiongLua
    /// vùng trồng	: VungTrong
    /// độ ẩm			: DoAm
    /// tỉ lệ tấm	: TiLeTam
    ///  bao bì		 : BaoBi
    /// tách màu	 :TachMau
    /// giá bán		: GiaBan
    /// đặc tính	: DacTinh 
    /// phân cách bằng '|'
    /// </summary>
    /// <param name="description"></param>
        public string GiongLua { get; set; }
        public string VungTrong { get; set; }
        public string DoAm { get; set; }
        public string TiLeTam { get; set; }
        public string BaoBi { get; set; }
        public string TachMau { get; set; }
        public string GiaBan { get; set; }

        public string DacTinh { get; set; }
        /// <summary>
        /// Null is treated as an empty description. "".Split('|') gives one part, so all fields end
        /// up empty.
        /// </summary>
        public ProductInformation(string description)
        {
            if (description == null)
            {
                description = "";
            }
            string[] am = description.Split('|');
            // Example: "A|B|C|D|E|F|G|H" fills the fields in the listed order. A stray '|' inside
            // a value makes nine parts, and the whole description is then dropped.
            if (am.Length == 8)
            {
                // Split never returns null elements, so these checks never change a value. Empty
                // parts stay empty strings.
                GiongLua = am[0] == null ? "" : am[0];
                VungTrong = am[1] == null ? "" : am[1];
                DoAm = am[2] == null ? "" : am[2];
                TiLeTam = am[3] == null ? "" : am[3];
                BaoBi = am[4] == null ? "" : am[4];
                TachMau = am[5] == null ? "" : am[5];
                GiaBan = am[6] == null ? "" : am[6];
                DacTinh = am[7] == null ? "" : am[7];
            }
            else
            {
           GiongLua = "";
           VungTrong = "" ;
           DoAm = "";
           TiLeTam="";
           BaoBi ="";
           TachMau = "";
           GiaBan = "";
                DacTinh = "";
            }
        }
    }
}
