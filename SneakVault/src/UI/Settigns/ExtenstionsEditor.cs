/*
 * Keeps an editable list of file extensions in a ListBox whose DataSource is replaced on every
 * change. The add and remove buttons copy the bound items into a new ArrayList, change the copy,
 * rebind it, and then raise ExstensionsChangedEvent with the full resulting list. The Extensions
 * property reads a copy of the list or binds a given array directly, and Clear empties both the
 * list and the text box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

using SneakVault.Util;

namespace SneakVault.UI.Settigns
{
    public partial class ExtenstionsEditor : UserControl
    {
        /// <summary>
        /// Handlers get the whole current list, not only the changed item. With no subscribers,
        /// nothing happens.
        /// </summary>
        public event ExstensionsChangedEventHandler ExstensionsChangedEvent;
        public delegate void ExstensionsChangedEventHandler(string[] CurrentList);
        private void FireExstensionsChangedEvent(string[] CurrentList) { if (ExstensionsChangedEvent != null) ExstensionsChangedEvent(CurrentList); }

        public ExtenstionsEditor()
        {
            InitializeComponent();
        }

        private void buttonAddExtension_Click(object sender, EventArgs e)
        {
            if (textBoxExtension.Text.Equals(String.Empty))
            {
                SharedRoutines.RaiseErrorMessage("Insufficient parameters", "An empty extension is not valid.");
                return;
            }

            // A missing leading dot is added, so "txt" and ".txt" both become ".txt". An extension
            // already in the list is added again.
            String Extension = textBoxExtension.Text.StartsWith(".") ? textBoxExtension.Text : "." + textBoxExtension.Text;
            ArrayList List = null;

            if (listBoxExtenstions.DataSource == null)
            {
                List = new ArrayList();
            }
            else
            {
                // Copying is needed because the Extensions setter can bind a fixed-size string
                // array, which could not take Add or Remove itself.
                List = new ArrayList((ICollection)listBoxExtenstions.DataSource);
            }
            List.Add(Extension);
            listBoxExtenstions.DataSource = List;
            listBoxExtenstions.SelectedItem = Extension;

            FireExstensionsChangedEvent((String[])List.ToArray(typeof(System.String)));
        }

        private void buttonRemoveExtension_Click(object sender, EventArgs e)
        {
            if (listBoxExtenstions.SelectedItem != null)
            {
                ArrayList List = null;
                if (listBoxExtenstions.DataSource == null)
                {
                    List = new ArrayList();
                }
                else
                {
                    List = new ArrayList((ICollection)listBoxExtenstions.DataSource);
                }
                // Only the first item equal to the selection is removed.
                List.Remove(listBoxExtenstions.SelectedItem);
                listBoxExtenstions.DataSource = List;
                // After a removal the selection moves to the first remaining item, or the text is
                // blanked when none remain.
                if (listBoxExtenstions.Items.Count > 0)
                {
                    listBoxExtenstions.SelectedIndex = 0;
                }
                else
                {
                    listBoxExtenstions.Text = "";
                }

                FireExstensionsChangedEvent((String[])List.ToArray(typeof(System.String)));
            }
        }

        public void Clear()
        {
            textBoxExtension.Text = "";
            listBoxExtenstions.DataSource = null;
        }

        public String[] Extensions
        {
            get
            {
                ArrayList Extensions = null;
                
                if (listBoxExtenstions.DataSource == null)
                {
                    Extensions = new ArrayList();
                }
                else
                {
                    Extensions = new ArrayList((ICollection)listBoxExtenstions.DataSource);
                }

                // Callers get a copy, so changing the returned array does not change the list.
                return (String[])Extensions.ToArray(typeof(System.String));
            }
            set
            {
                // Binding here raises no ExstensionsChangedEvent, and null empties the list.
                listBoxExtenstions.DataSource = value;
            }
        }
    }
}
