/*
 * Declares the request for loading a schedule (user, show mode, LoaiLich, date) and a container
 * holding day lists for the previous, current and next week. It also declares day-of-week items,
 * in which only IsActive goes through SetProperty. ExerciseClass is a separate record of a class
 * time, a name, an instructor and an IsLast flag.
 */
using System;
using System.Collections.Generic;

namespace AppDashBoard.Models.Main
{
    public class LichCongTac_Param
    {
        public int UserID { get; set; }
        public string show { get; set; }
        public int LoaiLich { get; set; }
        public DateTime NgayLich { get; set; }
    }

    public class LichCongTac_Tuan
    {
        public List<LichCongTac_NgayTrongTuan> TuanTruoc { get; set; }
        public List<LichCongTac_NgayTrongTuan> TuanNay { get; set; }
        public List<LichCongTac_NgayTrongTuan> TuanSau { get; set; }
    }

    public class NgayTrongTuan : ObservableProperty
    {
        public int DayOfWeek { get; set; }
        public DateTime Date { get; set; }
        public bool IsDateNow { get; set; }
        private bool _isActive;
        public bool IsActive
        {
            get { return _isActive; }
            set
            { SetProperty(ref _isActive, value); }
        }
    }
    public class ExerciseClass
    {
        public DateTime ClassTime { get; set; }
        public string ClassName { get; set; }
        public string Instructor { get; set; }
        public bool IsLast { get; set; }
    }
}
