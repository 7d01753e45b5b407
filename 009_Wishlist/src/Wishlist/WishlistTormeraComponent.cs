using ManagedInterfaces;
using BelsaTra.ArtistBrowser;
using System.Runtime.CompilerServices;
using MusicServices;
namespace Wishlist
{
    public class WishlistTormeraComponent : ITormeraComponent
    {
        /// <summary>
        /// Private so Instance() is the only way to obtain the component.
        /// </summary>
        private WishlistTormeraComponent()
        {
            this.artistBrowserDataModel = null;
        }
        public static WishlistTormeraComponent Instance()
        {
            // Lazy creation has no locking, so two threads calling this at once can each construct
            // an instance and one replaces the other.
            if (null == WishlistTormeraComponent.theComponent)
            {
                WishlistTormeraComponent.theComponent = new WishlistTormeraComponent();
            }
            return WishlistTormeraComponent.theComponent;
        }
        /// <summary>
        /// The artist browser's data model over the discovery service and the user's wishlist,
        /// made on first use; the kernel sets its search callbacks and hands it to
        /// MainWnd.AddDataModel.
        /// </summary>
        public DataModelImpl ArtistBrowserDataModel
        {
            get
            {
                if (null == this.artistBrowserDataModel)
                {
                    this.artistBrowserDataModel = new DataModelImpl(new ArtistDiscoveryService(MusicCatalogue.Default), new WishlistStore(WishlistStore.DefaultPath));
                }
                return this.artistBrowserDataModel;
            }
        }
        /// <summary>
        /// Licence changes need no handling here.
        /// </summary>
        public virtual void onLicenseChanged()
        {
        }
        private static WishlistTormeraComponent theComponent = null;
        private DataModelImpl artistBrowserDataModel;
    }
}
