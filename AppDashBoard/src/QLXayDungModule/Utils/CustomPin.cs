/*
 * Map pin extended with selection state, module pin type and an IsNotReplaceIcon flag.
 */
using QLXayDungModule.Models;
using Xamarin.Forms.Maps;

namespace QLXayDungModule.Utils
{
    public class CustomPin : Pin
    {
        public PinStateSelect PinState { get; set; }
        public LoaiCustomPin LoaiPin { get; set; }
        public bool IsNotReplaceIcon { get; set; }
    }
}
