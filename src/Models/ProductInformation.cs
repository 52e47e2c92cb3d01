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
            string[] parts = description.Split('|');
            // Example: "A|B|C|D|E|F|G|H" fills the fields in the listed order. A stray '|' inside
            // a value makes nine parts, and the whole description is then dropped.
            if (parts.Length == 8)
            {
                // Split never returns null elements, so these checks never change a value. Empty
                // parts stay empty strings.
                GiongLua = parts[0] == null ? "" : parts[0];
                VungTrong = parts[1] == null ? "" : parts[1];
                DoAm = parts[2] == null ? "" : parts[2];
                TiLeTam = parts[3] == null ? "" : parts[3];
                BaoBi = parts[4] == null ? "" : parts[4];
                TachMau = parts[5] == null ? "" : parts[5];
                GiaBan = parts[6] == null ? "" : parts[6];
                DacTinh = parts[7] == null ? "" : parts[7];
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
