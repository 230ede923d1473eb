/*
 * Holds an int without keeping the plain number in its fields. Each write passes the value and
 * this instance's salt, mRandom, to the native welvabex library, which fills mEncryptInt and
 * mHash. Each read asks the library to decrypt them again. Implicit conversions and operator
 * overloads let the struct stand in for int: every calculation decrypts its operands, works on
 * plain ints and wraps the result in a new instance. verify asks native code whether the three
 * stored fields still agree.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

namespace welvabex
{
    // 加密的 int
    public struct EntryptInt
    {
        /// <summary>
        /// Salt passed to every native call. setValue, ++ and -- keep it, so only a newly built
        /// instance gets a different one.
        /// </summary>
        private int mRandom;
        private int mEncryptInt;
        /// <summary>
        /// Written by the native encrypt call in the same step as mEncryptInt. Decrypt and verify
        /// both take the pair, so neither field may be changed alone.
        /// </summary>
        private int mHash;

        // 外部接口
        // 加密函数
        [DllImport("welvabex")]
        internal static extern void Welvabex_EntryptInt_encryptValue(int value, int random, ref int encryptInt, ref int hash);
        // 解密函数
        [DllImport("welvabex")]
        internal static extern void Welvabex_EntryptInt_decryptValue(int encryptInt, int random, int hash, ref int value);
        // 计算 hash 值
        [DllImport("welvabex")]
        internal static extern int Welvabex_EntryptInt_computeHash(int encryptInt, int random);
        // 验证是否一致
        [DllImport("welvabex")]
        internal static extern bool Welvabex_EntryptInt_verify(int encryptInt, int random, int hash);


        // Getter/Setter
        public int v
        {
            get
            {
                return getValue();
            }
            set
            {
                setValue(value);
            }
        }


        // 构造函数
        public EntryptInt(int value = 0)
        {
            // Next(1, 1000) excludes its upper bound, so the salt lies in 1..999.
            mRandom = new System.Random().Next(1, 1000);
            // A struct constructor must assign every field before it calls an instance method such
            // as setValue, which then overwrites both fields.
            mEncryptInt = 0;
            mHash = 0;

            setValue(value);
        }

        // 验证
        public bool verify()
        {
            return Welvabex_EntryptInt_verify(mEncryptInt, mRandom, mHash);
        }

        // 获取值
        private int getValue()
        {
            int value = 0;
            Welvabex_EntryptInt_decryptValue(mEncryptInt, mRandom, mHash, ref value);
            return value;
        }

        // 设置值
        private void setValue(int value)
        {
            Welvabex_EntryptInt_encryptValue(value, mRandom, ref mEncryptInt, ref mHash);
        }



        // **** 类型转换(隐式）这样可以直接当 int 类型处理 ****

        // int 类型转 EntryptInt，隐式转换
        public static implicit operator EntryptInt(int value)
        {
            // Each conversion builds a fresh instance with a new salt, so assigning an int to an
            // EntryptInt variable replaces the salt as well as the value.
            return new EntryptInt(value);
        }

        // EntryptInt 类型 转 int，隐式转换
        public static implicit operator int(EntryptInt value)
        {
            return value.v;
        }


        // **** 自加 ****
        public static EntryptInt operator ++(EntryptInt input)
        {
            // input is a copy of the operand, so re-encrypting it keeps the operand's salt, and C#
            // stores the returned copy back into the variable. For example, x holding 4 with salt
            // 37 becomes 5 with salt 37.
            input.setValue(input.v + 1);
            return input;
        }
        // **** 自减 ****
        public static EntryptInt operator --(EntryptInt input)
        {
            input.setValue(input.v - 1);
            return input;
        }

        // **** 加法 ****
        public static EntryptInt operator +(EntryptInt a, EntryptInt b)
        {
            // Unless the build enables checked arithmetic, int.MaxValue + 1 wraps to int.MinValue
            // before the result is encrypted.
            return new EntryptInt(a.v + b.v);
        }

        // **** 减法 ****
        public static EntryptInt operator -(EntryptInt a, EntryptInt b)
        {
            return new EntryptInt(a.v - b.v);
        }

        // **** 乘法 ****
        public static EntryptInt operator *(EntryptInt a, EntryptInt b)
        {
            return new EntryptInt(a.v * b.v);
        }

        // **** 除法 ****
        public static EntryptInt operator /(EntryptInt a, EntryptInt b)
        {
            // Integer division truncates toward zero, so 7 / 2 gives 3 and -7 / 2 gives -3. A zero
            // divisor throws DivideByZeroException before any instance is built.
            return new EntryptInt(a.v / b.v);
        }


        // **** EntryptInt 类型 + int 类型 ****
        // **** 加法 ****
        public static EntryptInt operator +(EntryptInt a, int b)
        {
            return new EntryptInt(a.v + b);
        }

        // **** 减法 ****
        public static EntryptInt operator -(EntryptInt a, int b)
        {
            return new EntryptInt(a.v - b);
        }

        // **** 乘法 ****
        public static EntryptInt operator *(EntryptInt a, int b)
        {
            return new EntryptInt(a.v * b);
        }

        // **** 除法 ****
        public static EntryptInt operator /(EntryptInt a, int b)
        {
            return new EntryptInt(a.v / b);
        }


        // **** int 类型 + EntryptInt 类型 ****
        // **** 加法 ****
        public static EntryptInt operator +(int a, EntryptInt b)
        {
            return new EntryptInt(a + b.v);
        }

        // **** 减法 ****
        public static EntryptInt operator -(int a, EntryptInt b)
        {
            return new EntryptInt(a - b.v);
        }

        // **** 乘法 ****
        public static EntryptInt operator *(int a, EntryptInt b)
        {
            return new EntryptInt(a * b.v);
        }

        // **** 除法 ****
        public static EntryptInt operator /(int a, EntryptInt b)
        {
            return new EntryptInt(a / b.v);
        }

        // **** 乘法 ****
        public static int operator *(EntryptInt a, float b)
        {
            // Computes in float and truncates toward zero on the cast, so 7 * 1.5f is 10.5 and
            // returns 10. Unlike the other operators, the result is a plain int, not a new
            // EntryptInt.
            return (int)(a.v * b);
        }


        // **** < ****
        public static bool operator <(EntryptInt a, EntryptInt b)
        {
            // Both sides are decrypted first, so two instances with different salts and hashes
            // compare by value alone.
            return a.v < b.v;
        }

        // **** <= ****
        public static bool operator <=(EntryptInt a, EntryptInt b)
        {
            return a.v <= b.v;
        }

        // **** > ****
        public static bool operator >(EntryptInt a, EntryptInt b)
        {
            return a.v > b.v;
        }

        // **** >= ****
        public static bool operator >=(EntryptInt a, EntryptInt b)
        {
            return a.v >= b.v;
        }


        // **** < ****
        public static bool operator <(EntryptInt a, int b)
        {
            return a.v < b;
        }

        // **** <= ****
        public static bool operator <=(EntryptInt a, int b)
        {
            return a.v <= b;
        }

        // **** > ****
        public static bool operator >(EntryptInt a, int b)
        {
            return a.v > b;
        }

        // **** >= ****
        public static bool operator >=(EntryptInt a, int b)
        {
            return a.v >= b;
        }


        // 等于
        public override bool Equals(object o)
        {
            // Only a boxed EntryptInt can match, so passing (object)5 returns false even when v is
            // 5.
            if (o is EntryptInt)
            {
                EntryptInt b = (EntryptInt)o;
                return v == b.v;
            }

            return false;
        }

        // 等于
        public bool Equals(EntryptInt b)
        {
            if ((object)b == null)
            {
                return false;
            }
            return v == b.v;
        }

        // 重写了Equals方法就一定要重写GetHashCode方法
        public override int GetHashCode()
        {
            // Hashing the decrypted value keeps this consistent with Equals, so instances holding
            // the same number hash alike whatever their salts.
            return v.GetHashCode();
        }

        // 重写ToString方法
        public override string ToString()
        {
            return v.ToString();
        }

        // 重写ToString方法
        public string ToString(string format)
        {
            return v.ToString(format);
        }
    }
}
