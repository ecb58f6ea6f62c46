/*
 * Bridges Unity float vectors and the fixed-point types through per-component Float2Fix
 * conversion. It also has fixed-point angle, distance and direction helpers and a segment-circle
 * test. XZ directions are packed into an int angle code in steps of cAngleFactor degrees, measured
 * clockwise from +Z by YAngle360, and unpacked with sin for x and cos for z. The Test region
 * round-trips values through these conversions and stops at the first mismatch.
 */
using System;

using UnityEngine;

namespace DALRITRO.Basic.FixNum
{
    public static class FixHelper
    {
        public const uint HEADER_WORD_MASK = 0xFFFF0000u;
        public const uint TAIL_WORD_MASK = 0x0000FFFFu;
        /// <summary>
        /// Degrees per step of the angle code, so a full turn is 3600 steps.
        /// </summary>
        public const float cAngleFactor = 0.1f;

        static public FixVec3 ToFix(this Vector3 vector)
        {
            return new FixVec3(Float2Fix(vector.x), Float2Fix(vector.y), Float2Fix(vector.z));
        }

        static public Vector3 ToNoneFix(this FixVec3 vector)
        {
            return new Vector3((float)vector.X, (float)vector.Y, (float)vector.Z);
        }

        /// <summary>
        /// Places the 2D vector on the XZ ground plane with y zero.
        /// </summary>
        static public Vector3 ToNoneFixFrom2(this FixVec2 vector)
        {
            return new Vector3((float)vector.X, 0, (float)vector.Y);
        }

        static public FixVec2 ToFix(this Vector2 vector)
        {
            return new FixVec2(Float2Fix(vector.x), Float2Fix(vector.y));
        }

        static public Vector2 ToNoneFix(this FixVec2 vector)
        {
            return new Vector2((float)vector.X, (float)vector.Y);
        }

        /// <summary>
        /// Clamping the dot product to [-1, 1] keeps rounding from pushing Acos outside its domain.
        /// </summary>
        static public Fix Angle(this FixVec2 from, FixVec2 to)
        {
            from = from.Normalize();
            to = to.Normalize();
            return FixMath.Acos(Clamp(from.Dot(to), -Fix.One, Fix.One));
        }

        static public Fix Clamp(Fix value, Fix min, Fix max)
        {
            // Throws when min exceeds max, whatever the value.
            if (min > max)
            {
                throw new System.Exception("min>max");
            }

            if (value > max)
            {
                return max;
            }
            else if (value < min)
            {
                return min;
            }

            return value;
        }
        //得到向量间的距离
        static public Fix Distance(FixVec2 from, FixVec2 to)
        {
            FixVec2 deltaV = from - to;
            return FixMath.Sqrt(deltaV.X * deltaV.X + deltaV.Y * deltaV.Y);
        }

        //实现从三维向量到欧拉角的转换
        static public UnityEngine.Vector3 Vector3DirectionToEulerAngles(UnityEngine.Vector3 forward)
        {
            return Quaternion.LookRotation(forward).eulerAngles;
        }

        //根据两个单位方向向量求出夹角
        static public float YAngle360(Vector3 from, Vector3 to)
        {
            // Vector3.Angle lies between 0 and 180, and the sign of cross.y picks the side. With
            // from (0,0,1), to (1,0,0) gives cross.y 1 and 90, while (-1,0,0) gives -1 and 270.
            // Parallel vectors give cross.y 0 and take the else branch, so the same direction
            // returns 360.
            if (Vector3.Cross(from, to).y > 0)
            {
                return Vector3.Angle(from, to);
            }
            else
            {
                return 360 - Vector3.Angle(from, to);
            }
        }
        //根据一个非单位方向向量来计算和当前坐标系的夹角
        static public float Vector3DirectionToYAngle(Vector3 v3)
        {
            return YAngle360(Vector3.forward, v3);
        }
        //顶点向量指向的向量
        public static Vector2 EulerAnglesToForward(float angleY)
        {
            // x is sin and z is cos, so 0 degrees is (0,1) and 90 is (1,0), matching YAngle360.
            float radian = angleY * Mathf.Deg2Rad;
            float vecX = Mathf.Sin(radian);
            float vecZ = Mathf.Cos(radian);
            Vector2 forward = new Vector2(vecX, vecZ);
            forward.Normalize();
            return forward;
        }

        //将三维向量投影到二维平面并将该二维平面向量转换为量化编码数据
        public static int EncodeNormalizedFixVec2(FixVec2 forward)
        {
            UnityEngine.Vector3 measureForward = new UnityEngine.Vector3((float)forward.X, 0, (float)forward.Y);
            float val = Vector3DirectionToYAngle(measureForward);
            // Example: forward (1, 0) measures 90 degrees, so the code is 900; forward (0, 1)
            // measures 360 and gives 3600.
            return UnityEngine.Mathf.RoundToInt(val / cAngleFactor);
        }

        //三维向量投影
        public static int EncodeNormalizedVec2(Vector2 forward)
        {
            FixVec2 fixForward = forward.ToFix();
            return EncodeNormalizedFixVec2(fixForward);
        }

        //将二维压缩传回到二维向量
        public static FixVec2 DecodeNormalizedFixVec2(int val)
        {
            // Example: 900 times 0.1 is 90 degrees, giving (1, 0) up to float error.
            Vector2 forward = EulerAnglesToForward(val * cAngleFactor);
            return forward.ToFix();
        }
        //将二维压缩数据恢复为二维向量
        public static Vector2 DecodeNormalizedVec2(int val)
        {
            FixVec2 fixv = DecodeNormalizedFixVec2(val);
            return fixv.ToNoneFix();
        }

        /// <summary>
        /// 根据文档 构建 Fix 数
        /// </summary>
        /// <param name="pValue">浮点数</param>
        /// <returns>定点数</returns>
        public static Fix Float2Fix(float pValue)
        {
            // Works on the magnitude and applies the sign last. The fraction is scaled by 2^16 and
            // truncated, so parts below 2^-16 are dropped toward zero. Example: -2.75 has floor 2
            // and fraction 0.75, which gives 49152/65536, then 2.75, then -2.75.
            Fix tiResultValue;
            int tiSign;
            int tiFloor;
            float tiDecimal;
            double tbFractionRaw;

            tiSign = pValue < 0 ? -1 : 1;  //取浮点数的正负
            float tfAbsValue = Mathf.Abs(pValue);

            /** 取整数部分 */
            tiFloor = Mathf.FloorToInt(tfAbsValue);
            /** 得到小数部分 */
            tiDecimal = tfAbsValue - tiFloor;
            /** 根据文档 算出对应的整数值 0.25f = 16384 / (1 << 16) */
            tbFractionRaw = (1 << 16) * tiDecimal;
            /** 算出 尾数 */
            tiResultValue = Fix.Ratio((int)tbFractionRaw, 1 << 16);
            /** 加上头数 得到最终的值 Fix */
            tiResultValue += tiFloor;
            /** 增加符号 */
            tiResultValue *= tiSign;
            /** 返回结果 */
            return tiResultValue;
        }

        public static FixVec2 CalcForward(FixVec2 from, FixVec2 to)
        {
            // Rebuilding the direction from Cos and Sin of its Atan2 angle gives a length-one
            // vector from 'from' toward 'to'. The angle is measured from +X, not from +Z as in the
            // angle code.
            FixVec2 dir = to - from;
            Fix angle = FixMath.Atan2(dir.Y, dir.X);
            return new FixVec2(FixMath.Cos(angle), FixMath.Sin(angle));
        }

        public static FixVec2 RotateForwardWithAngle(FixVec2 baseForward, Fix angle)
        {
            // Adds angle to the base direction's Atan2 angle, so the result has length one
            // whatever the length of baseForward.
            Fix orgAngle = FixMath.Atan2(baseForward.Y, baseForward.X);
            Fix newAngle = orgAngle + angle;
            return new FixVec2(FixMath.Cos(newAngle), FixMath.Sin(newAngle));
        }

        /// <summary>
        /// 检测线段和圆是否相交
        /// </summary>
        public static bool CircleAndLine(FixVec2 circleCenter, Fix radius, FixVec2 lineStart, FixVec2 lineEnd)
        {
            // A center on an endpoint is a hit before the zero-length check, so a zero-length
            // segment intersects only when it lies on the center.
            if(circleCenter == lineStart || circleCenter == lineEnd)
            {
                return true;
            }
            if(lineStart == lineEnd)
            {
                return false;
            }
            FixVec2 segment = lineEnd - lineStart;
            FixVec2 startToCenter = circleCenter - lineStart;
            Fix dot = segment.Normalize().Dot(startToCenter.Normalize());
            // dot is the cosine between the segment and start-to-center. D is the center's
            // projection along the segment from lineStart, and H is its perpendicular distance;
            // Max guards against a slightly negative square.
            Fix dis1 = startToCenter.GetMagnitude();

            /* 利用余弦定理找到D的大小 */
            Fix D = dis1 * dot;

            /* 利用勾股定理找到H的大小 */
            Fix dis = FixMath.Max(0, dis1 * dis1 - D * D);
            Fix H = FixMath.Sqrt(dis);

            /*
            * 判断图形是否要距离为0或者为L（相交），如果是
            * 则判定 两图形相交；
            * 如果发现Ｈ值小于半径　则两图形也相交
            */
            if (H > radius)
            {
                return false;
            }
            /*
             * 判断图形与距离的关系(线段无限长)
             */
            if (dot <= 0)
            {
                // The center projects behind lineStart, so lineStart is the nearest point and only
                // its distance decides.
                if (dis1 > radius)
                {
                    return false;
                }
            }
            else if (D > segment.GetMagnitude() && (circleCenter - lineEnd).GetMagnitude() > radius)
            {
                // The projection lies beyond lineEnd, so lineEnd is the nearest point.
                return false;
            }

            // Example: center (0,1), radius 1 and segment (-2,0) to (2,0) give dis1 √5, dot 2/√5,
            // D 2 and H 1. H is not above the radius, and D 2 lies within length 4, so the result
            // is true.
            return true;
        }

        public static Fix CalcForwardAngle(FixVec2 forward)
        {
            return FixMath.Atan2(forward.Y, forward.X);
        }
        #region Test

        /// <summary>
        /// The # digit prints no leading zero, so 0.5 becomes ".50000000".
        /// </summary>
        static private string float2String(float value)
        {
            // 格式化
            return value.ToString("#.00000000");
        }

        /// <summary>
        /// Round-trips value through Float2Fix and back to float, accepting an error up to
        /// Fix.Epsilon.
        /// </summary>
        static private bool checkFloatConvert(float value)
        {
            Fix result = FixHelper.Float2Fix(value);
            float fi = (float)result;

            // 比较浮点小数计算得到的结果是否相同
            return checkFloat(value, fi);
        }

        static private bool checkFloat(float value, float expect)
        {
            float err = value - expect;
            if (Mathf.Abs(err) > (float)Fix.Epsilon)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each component is checked after two round trips: plain Fix conversion, then the angle
        /// code, whose 0.1-degree steps must also land within Fix.Epsilon.
        /// </summary>
        static private bool checkNormalizedVec2EncodeDecode(Vector2 normalizedValue)
        {
            FixVec2 encodeValue = normalizedValue.ToFix();

            // encode and decode
            Vector2 decodeValue = encodeValue.ToNoneFix();

            // compare
            if(!checkFloat(normalizedValue.x, decodeValue.x))
            {
                return false;
            }

            if(!checkFloat(normalizedValue.y, decodeValue.y))
            {
                return false;
            }

            // uncompress encode and decode
            int uncompress = EncodeNormalizedFixVec2(encodeValue);
            Vector2 uncompressDecode = DecodeNormalizedVec2(uncompress);

             // compare
            if(!checkFloat(normalizedValue.x, uncompressDecode.x))
            {
                return false;
            }

            if(!checkFloat(normalizedValue.y, uncompressDecode.y))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Steps from -10 to 10 by cAngleFactor. On the first failure the same check runs once more
        /// and the loop stops, and nothing is returned or logged. The second loop does the same for
        /// four unit vectors, one per quadrant.
        /// </summary>
        static public void UnitTest()
        {
            for (float i = -10.0f; i < 10.0f; i += FixHelper.cAngleFactor)
            {
                // filter out cases which expound the precision
                // 取小数部分检测 -1 ~ 1 之间的小数
                if(!checkFloatConvert(i))
                {
                    checkFloatConvert(i);
                    break;
                }
            }

            // https://stackoverflow.com/questions/2782647/how-to-get-yaw-pitch-and-roll-from-a-3d-vector
            // yaw
            // Atan2(x, z) or Atan2(y, x)
            var testNormalized = new[] {
                new Vector2(0.57357645f,   0.81915206f), 
                new Vector2(0.57357645f,  -0.81915206f), 
                new Vector2(-0.57357645f, -0.81915206f), 
                new Vector2(-0.57357645f,  0.81915206f), 
            };

            foreach (Vector2 normalized in testNormalized)
            {
                if(!checkNormalizedVec2EncodeDecode(normalized))
                {
                    checkNormalizedVec2EncodeDecode(normalized);
                    break;
                }
            }
        }

        #endregion
    }
}
