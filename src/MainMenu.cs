using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using NorveTec.Adapter;

namespace AlraRia
{
    /// <summary>
    /// One tile per screen of the app. The title is the logged-in client's organisation, read back
    /// from SQLite by BaseActivity.
    /// </summary>
    [Activity(Label = "Main Menu", Theme = "@style/CustomActionBarTheme")]
    public class MainMenu : BaseActivity
    {
        // The titles must stay as MenuGridAdapter spells them, since it picks each tile's colour
        // by its title.
        private readonly List<string> menu_title = new List<string> { "View Visit Details", "Client Profile", "Barcode Weight Entry", "Receipt of Bags Report" };
        private readonly List<int> menu_image = new List<int> { Resource.Drawable.menu_visit, Resource.Drawable.menu_profile, Resource.Drawable.menu_weight, Resource.Drawable.menu_report };
        private readonly Type[] menu_screen = { typeof(VisitDetail), typeof(ClientProfileFragmentTab), typeof(BarcodeWeightActivity), typeof(BarcodeWeightListActivity) };

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main_menu);
            if (ClientDetail.Count > 0)
            {
                Title = ClientDetail[0].CP_OrganisationName;
            }
            var gridView_menu = FindViewById<GridView>(Resource.Id.gridView_menu);
            gridView_menu.Adapter = new MenuGridAdapter(this, menu_title, menu_image);
            gridView_menu.ItemClick += (s, e) => StartActivity(new Intent(this, menu_screen[e.Position]));
        }
    }
}
