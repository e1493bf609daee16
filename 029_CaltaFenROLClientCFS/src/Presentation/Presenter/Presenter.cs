/*
 * Holds a view for derived presenters and calls their load hook once during construction.
 */
namespace CaltaFen.ROL.Client.CFS.Presentation.Presenter
{
    public abstract class Presenter<TView>
    {
        protected abstract void OnViewLoad();
        public TView View { get; private set; }
        protected Presenter(TView aView)
        {
            View = aView;
            // Runs after View is set but before any derived constructor body.
            OnViewLoad();
        }

        ~Presenter()
        {
        }
    }
}
