// Stand-in for Firebase's ValueChangedEventArgs and DatabaseError: what a value listener hears.
using System;

namespace Firebase.Database
{
    public class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs(DataSnapshot snapshot)
        {
            Snapshot = snapshot;
        }

        public DataSnapshot Snapshot { get; }

        public DatabaseError DatabaseError { get; }
    }

    public class DatabaseError
    {
        public string Message { get; }
    }
}
