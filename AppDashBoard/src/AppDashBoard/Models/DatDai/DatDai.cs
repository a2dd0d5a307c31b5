using System

;using System.Collections.Generic;

namespace AppDashBoard.Models.DatDai
{
    /// <summary>
    /// Response envelope holding a list of per-field summaries; status and message come with the
    /// payload and data may be null.
    /// </summary>
    public class MapDatDai_Main
    {
        public string message { get; set; }
        public int status { get; set; }
        public List<Chilrden_Main> data { get; set; }
    }

    /// <summary>
    /// Same envelope, but data is a single summary object rather than a list.
    /// </summary>
    public class MapDatDai_Dashboard
    {
        public string message { get; set; }
        public int status { get; set; }
        public Chilrden_Main data { get; set; }
    }

    public class MapDatDai_List
    {
        public string message { get; set; }
        public int status { get; set; }
        public List<Chilrden_List> data { get; set; }
    }

    public class MapDatDai_Detail
    {
        public string message { get; set; }
        public int status { get; set; }
        public Chilrden_Detail data { get; set; }
    }
    /// <summary>
    /// Per-field counts of land-record files, each paired with a code string sent alongside it.
    /// </summary>
    public class Chilrden_Main
    {
        public string fieldCode { get; set; }
        public string fieldName { get; set; }
        public int inProcessLate { get; set; }
        public int total { get; set; }
        public int processedOnTime { get; set; }
        public string totalCode { get; set; }
        public string inventoryCode { get; set; }
        public string processedOnTimeCode { get; set; }
        public string inProcessLateCode { get; set; }
        public int processed { get; set; }
        public int inProcessOnTime { get; set; }
        public int inventory { get; set; }
        public string processedCode { get; set; }
        public int processedLate { get; set; }
        public string processedLateCode { get; set; }
        public int inProcess { get; set; }
        public string inProcessCode { get; set; }
        public string inProcessOnTimeCode { get; set; }
    }
    public class Chilrden_List : ObservableProperty
    {
        public int fileId { get; set; }
        public string receiptNumber { get; set; }
        public string statusName { get; set; }
        public string unitName { get; set; }
        public long receiveTimes { get; set; }
        public string receiveDate { get; set; }
        public string appointDate { get; set; }
        public string finishDate { get; set; }
        public string fullName { get; set; }
        public string recordTypeName { get; set; }
    }
    public class Chilrden_Detail
    {
        public string receiveDate { get; set; }
        public string statusName { get; set; }
        public string finishDate { get; set; }
        public string agencyName { get; set; }
        public string appointDate { get; set; }
        public string content { get; set; }
        public string address { get; set; }
        /// <summary>
        /// Processing history as a tree; each node lists its children, and leaf nodes may have a
        /// null children list.
        /// </summary>
        public QuaTrinh treeJobCycle { get; set; }
        public string unitName { get; set; }
        public string fullName { get; set; }
        public string fieldName { get; set; }
        public string receiptNumber { get; set; }
        public string recordTypeName { get; set; }
        /// <summary>
        /// Joins name and address with " - "; for example "A" and "B" give "A - B", and a null part
        /// leaves that side empty.
        /// </summary>
        public string Name_Address { get { return string.Format("{0} - {1}", this.fullName, this.address); } }
    }
    public class QuaTrinh
    {
        public string processer { get; set; }
        public string receiveDate { get; set; }
        public string processContent { get; set; }
        public string processOrg { get; set; }
        public string roleName { get; set; }
        public string processDate { get; set; }
        public List<QuaTrinh> children { get; set; }
    }
}
