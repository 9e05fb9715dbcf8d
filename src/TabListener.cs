/*
 * Creates a fragment of type T lazily the first time its action bar tab is selected and adds it to
 * the activity's content area under the given tag. Later selections reattach the same instance,
 * and deselection detaches it, so the fragment is reused across tab switches rather than
 * recreated. Reselecting the current tab does nothing.
 */
using System;

using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Views;

using Newtonsoft.Json;

using Android.Support.V7.App;
using Android.Support.V4.App;

namespace AlraRia
{
    public class TabListener<T> : Java.Lang.Object, ActionBar.ITabListener where T : Fragment
    {
        /// <summary>
        /// Null until the first selection; from then on it holds the one instance reused for this
        /// tab.
        /// </summary>
        private Fragment m_fragment;
        private readonly ActionBarActivity m_activity;
        private readonly string m_tag;
        private readonly T m_fragmentType;

        public TabListener(ActionBarActivity activity, string tag)
        {
            m_activity = activity;
            m_tag = tag;
        }

        public void OnTabReselected(ActionBar.Tab tab, FragmentTransaction ft)
        {
        }

        public void OnTabSelected(ActionBar.Tab tab, FragmentTransaction ft)
        {
            try
            {
                if (m_fragment == null)
                {
                    // The fragment is built from T's Java class name, so T needs a public
                    // parameterless constructor.
                    m_fragment = Android.Support.V4.App.Fragment.Instantiate(m_activity, Java.Lang.Class.FromType(typeof(T)).Name);
                    ft.Add(Android.Resource.Id.Content, m_fragment, m_tag);
                }
                else
                {
                    ft.Attach(m_fragment);
                }
            }
            catch (Exception) { }
        }

        public void OnTabUnselected(ActionBar.Tab tab, FragmentTransaction ft)
        {
            try
            {
                if (m_fragment != null)
                {
                    // Detaching rather than removing keeps the instance so the next OnTabSelected
                    // can reattach it.
                    ft.Detach(m_fragment);
                }
            }
            catch (Exception) { }
        }
    }
}
