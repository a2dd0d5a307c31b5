/*
 * Declares reordering by moving an item from an old to a new index, with an OrderChanged event for
 * listeners.
 */
using System;

namespace AppDashBoard.Models
{
    public interface IOrderable
    {
        event EventHandler OrderChanged;

        void ChangeOrdinal(int oldIndex, int newIndex);
    }
}
