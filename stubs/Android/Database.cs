// Stands in for Android.Database: a cursor over rows held in memory (what the download manager stand-in answers with).
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Database
{
    public interface ICursor : IJavaObject
    {
        void Close();

        int GetColumnIndex(string columnName);

        int GetInt(int columnIndex);

        long GetLong(int columnIndex);

        string GetString(int columnIndex);

        bool MoveToFirst();

        bool MoveToNext();
    }

    sealed class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly string[] _columns;
        readonly List<object[]> _rows;
        int _position = -1;

        public MatrixCursor(string[] columns, List<object[]> rows)
        {
            _columns = columns;
            _rows = rows;
        }

        public void Close()
        {
        }

        public int GetColumnIndex(string columnName)
        {
            return Array.IndexOf(_columns, columnName);
        }

        public int GetInt(int columnIndex)
        {
            return (int)GetLong(columnIndex);
        }

        public long GetLong(int columnIndex)
        {
            return Convert.ToInt64(_rows[_position][columnIndex]);
        }

        public string GetString(int columnIndex)
        {
            return _rows[_position][columnIndex]?.ToString();
        }

        public bool MoveToFirst()
        {
            _position = 0;
            return _rows.Count > 0;
        }

        public bool MoveToNext()
        {
            _position++;
            return _position < _rows.Count;
        }
    }
}
