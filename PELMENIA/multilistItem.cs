/*
 * Data holders for list entries: MultilistItem carries a title, any data object and a list of
 * DescItem entries, each with text and optional text and background brushes. ToString joins the
 * non-empty title and description texts with "; ", so title "Car" with descriptions "A" and "B"
 * gives "Car; A; B". All fields are public, and those a constructor is not given stay null.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace PELMENIA
{
    public class DescItem
    {
        public DescItem()
        {
            this.text = null;
            this.text_brush = null;
            this.back_brush = null;
        }

        public DescItem(string _text)
        {
            this.text = _text;
            this.text_brush = null;
            this.back_brush = null;
        }

        public DescItem( string _text, Brush _text_brush)
        {
            this.text = _text;
            this.text_brush = _text_brush;
            this.back_brush = null;
        }

        public DescItem(string _text, Brush _text_brush, Brush _back_brush)
        {
            this.text = _text;
            this.text_brush = _text_brush;
            this.back_brush = _back_brush;
        }


        public string text;
        public Brush text_brush;
        public Brush back_brush;
    }

    public class MultilistItem
    {

        public override string ToString()
        {
            StringBuilder strings = new StringBuilder();

            // A null or empty title is skipped, and so are null descriptions or descriptions
            // without text.
            if(!string.IsNullOrEmpty(this.title))
            {
                strings.AppendFormat("{0}; ", this.title);
            }

            if(this.desc != null)
            {
                foreach(DescItem it in this.desc)
                {
                    if( it != null && !string.IsNullOrEmpty(it.text))
                    {
                        strings.AppendFormat("{0}; ", it.text);
                    }
                }
            }

            // Removes the last "; " separator; if nothing was appended, the result is an empty
            // string.
            if(strings.Length >= 2)
            {
                strings.Length -= 2;
            }
       
            return strings.ToString();
        }


        public MultilistItem()
        {
            this.title = null;
            this.data = null;
            this.desc = null;
        }

        public MultilistItem(string _title)
        {
            this.title = _title;
            this.data = null;
            this.desc = null;
        }

        public MultilistItem(string _title, object _data)
        {
            this.title = _title;
            this.data = _data;
            this.desc = null;
        }

        public MultilistItem(string _title, object _data, List<DescItem> _desc)
        {
            this.title = _title;
            this.data = _data;
            this.desc = _desc;
        }

        public string title;
        public object data;
        public List<DescItem> desc;


    }
}
