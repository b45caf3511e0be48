// Stand-in for the maker's ZalnoVex.XrayCommon.MVVM namespace: only the members this library calls.
using System;

namespace ZalnoVex.XrayCommon.MVVM
{
    public class ObservableObject
    {
    }

    public class PropertyObserver<T>
    {
    }

    public class RelayCommand
    {
    }

    public class RelayCommand<T>
    {
    }
}
