// Stand-in for the grid library's collection: while locked it raises no change events, and
// EndUpdate reports everything at once as one Reset.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace DevExpress.Xpf.Core
{
    public class ObservableCollectionCore<T> : ObservableCollection<T>
    {
        public Boolean IsLockUpdate { get; private set; }

        public void BeginUpdate()
        {
            // A single flag, so the first EndUpdate unlocks even after nested BeginUpdate calls,
            // unlike DevExpress, which counts the calls.
            IsLockUpdate = true;
        }

        public void EndUpdate()
        {
            IsLockUpdate = false;
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (IsLockUpdate == false)
            {
                base.OnCollectionChanged(e);
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (IsLockUpdate == false)
            {
                base.OnPropertyChanged(e);
            }
        }
    }
}
