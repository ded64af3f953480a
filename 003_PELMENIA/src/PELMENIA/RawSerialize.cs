using System;

namespace PELMENIA
{
    public class RawSerialize
    {
        // раскладывает массив, состоящий из сырых байт в структуру заданного типа
        // ВАЖНО ! метод требует, что бы параметры структуры были расставлены 
        // как они идут в сыром потоке 
        public static object RawToStruct(byte[] raw_data, Type obj_type)
        {
            // проверяем, совпадают ли размеры
            if (System.Runtime.InteropServices.Marshal.SizeOf(obj_type) > raw_data.Length)
            {
                return null;
            }
            // а теперь просто скалдывваем байты в структуру. Удобно да ?
            System.Runtime.InteropServices.GCHandle obj_handle = System.Runtime.InteropServices.GCHandle.Alloc(raw_data, System.Runtime.InteropServices.GCHandleType.Pinned);

            object ret_object = System.Runtime.InteropServices.Marshal.PtrToStructure(obj_handle.AddrOfPinnedObject(), obj_type);

            obj_handle.Free();

            return ret_object;
        }

        // раскладывает структуру в массив, состоящих из сырых байт
        public static byte[] StructToRaw(object obj)
        {
            int nSize = System.Runtime.InteropServices.Marshal.SizeOf(obj);

            byte[] buf = new byte[nSize];

            System.Runtime.InteropServices.GCHandle obj_handle = System.Runtime.InteropServices.GCHandle.Alloc(buf, System.Runtime.InteropServices.GCHandleType.Pinned);

            // false: the buffer is fresh, so there is no previous content to release.
            System.Runtime.InteropServices.Marshal.StructureToPtr(obj, obj_handle.AddrOfPinnedObject(), false);

            obj_handle.Free();

            return buf;
        }
    }
}
