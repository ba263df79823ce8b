using System;
using System.Collections.Generic;

namespace QuaviTix {
//drop out stack. A stack of finite size with queue properties
    //if a push is performed when the stack is full, the entry at the bottom of the stack will be removed
    //only use for reference types T (technically can be used with value types but unnecessary boxing will occur)
    public class DropOutStack<T> {
        private readonly int _capacity;
        private readonly List<T> _items;

        public bool IsStackEmpty {
            get { return _items.Count == 0; }
        }

        public DropOutStack(int capacity) {
            _capacity = capacity;
            _items = new List<T>(_capacity);
        }


        public void Push(T item) {
            // When full, the oldest entry at index 0 is dropped. RemoveAt(0) shifts the whole
            // list, so each push at capacity costs O(capacity). A capacity of 0 makes every push
            // throw here.
            if(_capacity == _items.Count) {
                _items.RemoveAt(0);
            }
            _items.Add(item);
        }

        //performs a destructive pop
        public T Pop() {
            return Pop(true);
        }

        //performs a non-destructive pop
        public T Peek() {
            return Pop(false);
        }

        private T Pop(bool destructive) {
            if(_items.Count > 0) {
                // The top of the stack is the end of the list.
                T toReturn = _items[_items.Count - 1];
                if(destructive) {
                    _items.RemoveAt(_items.Count - 1);
                }
                return toReturn;
            }
            throw new InvalidOperationException("No items left in the stack");
        }

        public void Clear() {
            _items.Clear();
        }
    }
}
