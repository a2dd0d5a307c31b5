/*
 * Editor subclass whose constructor is empty, so it adds no behaviour.
 */
using Xamarin.Forms;

namespace AppDashBoard.CustomRenderers
{


    public class CustomEditor : Editor
    {
        public CustomEditor()
        {



        }
    }
}
