/*
 * Wraps a document search result: a total kept as a string and a listDocument list.
 */
using System.Collections.Generic;

namespace AppDashBoard.Models.Main
{
    public class TraCuuVanBan
    {
        public string total { get; set; }
        public List<listDocument> listDocument{ get; set; }
    }
}
