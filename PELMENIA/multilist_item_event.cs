/*
 * Event arguments that carry one item index in a public field.
 */
using System;

namespace PELMENIA
{

    public class multilist_item_event : EventArgs
    {
        public multilist_item_event(int index)
        {
            selected_index = index;
        }

        public int selected_index;

    }

}
