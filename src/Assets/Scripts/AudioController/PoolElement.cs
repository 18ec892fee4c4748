/// <summary>
/// Keeps reusable elements in an array used as a stack, with CountElements as the top index shared
/// by every method. The constructor clamps its arguments and prefills through the factory.
/// GetElement pops from the top and falls back to the factory when nothing usable is left.
/// ReturnElement pushes an element and grows the array when it is full. RemoveElement pulls out one
/// specific element.
/// </summary>
public class PoolElement<T> where T : class 
{
    private const int defaultCountCreate = 1;
    private const int defaultCapacity = 10;
    private T[] elements;
    public int CountElements;

    private IFactoryElement<T> factory;

    //елементы
    public PoolElement(IFactoryElement<T> _factory, int capacity = defaultCapacity, int countCreate = defaultCountCreate)
    {
        factory = _factory;

        // Negative arguments become zero, and the prefill can't exceed the array size: capacity 10
        // with countCreate 15 gives at most ten created elements.
        if (countCreate < 0)
        {
            countCreate = 0;
        }

        if (capacity < 0)
        {
            capacity = 0;
        }

        if (countCreate > capacity)
        {
            countCreate = capacity;
        }

        elements = new T[capacity];

        T tmp;
        //заполнение клипов
        for (int i = 0; i < countCreate; i++)
        {
            // A failed creation leaves CountElements unchanged.
            if (factory.CreateElement(out tmp))
            {
                elements[i] = tmp;
                CountElements++;
            }
        }

    }

    public void ReturnElement(T elem)
    {
        if (elem == null)
        {
            return;
        }

        T [] tmpElem;
        // A full pool grows by defaultCapacity, so an 11th element returned to a 10-slot pool
        // lands in a new 20-slot array.
        if (CountElements == elements.Length)
        {
            tmpElem = new T[elements.Length + defaultCapacity];
            for (int i = 0; i < elements.Length; i++)
            {
                tmpElem[i] = elements[i];
            }
            elements = tmpElem;
        }
        elements[CountElements++] = elem;
    }

    public bool GetElement(out T elem)
    {
        // Each slot visited is popped even when it is null, so null entries are dropped while the
        // search goes on downward.
        for (int i = CountElements-1; i >= 0;i--)
        {
            elem = elements[i];
            CountElements--;
            if (elem == null)
            {
                continue;
            }
            return true;
        }

        return factory.CreateElement(out elem);
    }

    public void RemoveElement(T elem)
    {
        if (elem == null)
        {
            return;
        }

        // The old top moves into the found slot and its own slot is cleared, so order is lost but
        // the stack stays contiguous.
        for (int i = CountElements-1; i >= 0;i--)
        {
            if (elements[i] == elem)
            {
                CountElements--;
                elements[i] = elements[CountElements];
                elements[CountElements] = null;
                return;
            }
        }
    }
}
