/*
 * Static helpers that map report status IDs and violation type codes to colors from the
 * application resource dictionary; GetColorByTinhTrangConverter uses TinhTrangByID.
 */
using ShareXayDung.Enums;
using System;
using Xamarin.Forms;

namespace QLXayDungModule.Utils
{
    public class ColorCommand
    {
        public static Color TinhTrangByID(int tinhTrangID)
        {
            // Yellow is the fallback for any ID that matches none of the five TinhTrangBaoCao
            // cases.
            Color color = (Color)Application.Current.Resources["ColorYellow"];
            switch (tinhTrangID)
            {
                case (int)TinhTrangBaoCao.Prepare:
                    color = (Color)Application.Current.Resources["ColorBlue"];
                    break;
                case (int)TinhTrangBaoCao.Handling:
                    color = (Color)Application.Current.Resources["ColorOrange"];
                    break;
                case (int)TinhTrangBaoCao.WaitingForApproval:
                    color = (Color)Application.Current.Resources["ColorPurple"];
                    break;
                case (int)TinhTrangBaoCao.Reject:
                    color = (Color)Application.Current.Resources["ColorRed"];
                    break;
                case (int)TinhTrangBaoCao.Complete:
                    color = (Color)Application.Current.Resources["ColorGreen"];
                    break;
                default:
                    break;
            }
            return color;
        }
        public static Color LoaiViPhamByMaLoai(string maLoaiVP)
        {
            Color color = Color.DarkBlue;
            // Only a code equal to XayDungKhongPhep gives red, and every other code gives orange,
            // so the DarkBlue initial value is never returned. A null maLoaiVP throws here because
            // Equals is called on it.
            if (maLoaiVP.Equals(LoaiViPhamXayDung.XayDungKhongPhep))
            {
                color = (Color)Application.Current.Resources["ColorRed"];
            }
            else
            {
                color = (Color)Application.Current.Resources["ColorOrange"];
            }
            return color;
        }
    }
}
