/*
 * Pairs the feature toggles of one ROM layout with fixed offsets in the loaded image, leaving the
 * generic reading and writing to the VT0Ecu base class. Each setter writes a fixed byte pattern at
 * its offset, and most matching query methods pass the same offset to a base-class reader, so a
 * setter and its query have to agree on location. The 21-byte launch block at 12877 is shared by
 * the launch enable, RPM, speed and state methods. validate lets a caller recognise this layout
 * from the image header before building an instance.
 */
namespace RomRep
{
    public class EuroPw0 : VT0Ecu
    {
        public EuroPw0()
        {
        }

        /// <summary>
        /// The protected constructor below runs first, and setupStock follows it. Subclasses that
        /// chain straight to the protected constructor skip this stock setup.
        /// </summary>
        public EuroPw0(byte[] rom, int size) : this(rom, size, "Euro PW0")
        {
            setupStock(20, 0x5010);
        }

        /// <summary>
        /// Sets celvecloc and calls setupRpm, so both are in place before the public constructor or
        /// a subclass constructor body continues.
        /// </summary>
        protected EuroPw0(byte[] rom, int size, string type) : base(rom, size, type)
        {
            celvecloc = 11850;
            setupRpm(0x5060, 0x5062, 0x5064, 4);
        }

        public static bool validate(byte[] h)
        {
            // Passes the ten expected leading bytes to isHeader at offset 0. Subclasses combine
            // this result with further checks of their own.
            return isHeader(h, 0, new int[] { 0x4c, 0x00, 0x4d, 0x0f, 0x4d, 0x0f, 0x4d, 0x0f, 0x04, 0x10 });
        }

        public override void disableChecksum(bool disable)
        {
            this.disableChecksumAt(7969, disable);
        }

        public override void disableOxygenSensors(bool disable)
        {
            this.disableOxygenSensorsAt(11774, disable);
        }

        public override void disable2ndOxygenSensor(bool disable)
        {
            this.disable2ndOxygenSensorAt(11718, disable);
        }

        public override void setLaunchRpm(int val)
        {
            this.setLaunchRpmAt(12877, val);
        }

        public override void setLaunchSpeed(int val)
        {
            this.setLaunchSpeedAt(12877, val);
        }

        /// <summary>
        /// Enabling writes three bytes at 2918 and then 21 bytes at 12877 (loc through loc + 20).
        /// Disabling restores the three bytes at 2918, which loc still holds in that branch, and
        /// blanks the block.
        /// </summary>
        public override void enableLaunch(bool enable)
        {
            int loc = 2918;
            if (enable)
            {
                this.setByte(loc, 0x32);
                this.setByte(loc + 1, 0x4d);
                this.setByte(loc + 2, 0x32);

                loc = 12877;
                this.setByte(loc, 0xc5);
                this.setByte(loc + 1, 0xcb);
                this.setByte(loc + 2, 0xc0);
                this.setByte(loc + 3, 10);
                this.setByte(loc + 4, 200);
                this.setByte(loc + 5, 11);
                this.setByte(loc + 6, 0x67);
                this.setByte(loc + 7, 2);
                this.setByte(loc + 8, 2);
                this.setByte(loc + 9, 0xc5);
                this.setByte(loc + 10, 0xfe);
                this.setByte(loc + 11, 0x2f);
                this.setByte(loc + 12, 200);
                this.setByte(loc + 13, 3);
                this.setByte(loc + 14, 0x86);
                this.setByte(loc + 15, 1);
                this.setByte(loc + 0x10, 0);
                this.setByte(loc + 0x11, 0xc5);
                this.setByte(loc + 0x12, 0x24);
                this.setByte(loc + 0x13, 0x2c);
                this.setByte(loc + 20, 1);
            }
            else
            {
                this.setByte(loc, 0xc5);
                this.setByte(loc + 1, 0x24);
                this.setByte(loc + 2, 0x2c);
                // 0x324d is 12877 and 0x3262 is 12898 exclusive, so the loop fills exactly the 21
                // bytes the enable branch writes with 0xff.
                for (int i = 0x324d; i < 0x3262; i++)
                {
                    this.setByte(i, 0xff);
                }
            }
        }

        /// <summary>
        /// Two separate two-byte locations change together in either direction. The first, 0xb44,
        /// is 2884, the offset isSpeedLimiterDisabled reads; the second is 0xb4e.
        /// </summary>
        public override void disableSpeedLimiter(bool disable)
        {
            int loc = 0xb44;
            if (disable)
            {
                this.setByte(loc, 0x00);
                this.setByte(loc + 1, 0x00);

                loc = 0xb4e;
                this.setByte(loc, 0x02);
                this.setByte(loc + 1, 0x00);
            }
            else
            {
                this.setByte(loc, 0xcf);
                this.setByte(loc + 1, 3);

                loc = 0xb4e;
                this.setByte(loc, 0xf1);
                this.setByte(loc + 1, 0x3);
            }
        }

        /// <summary>
        /// 0xa3c is 2620, the offset isVssCheckDisabled reads. Three bytes are zeroed or restored.
        /// </summary>
        public override void disableVssCheck(bool disable)
        {
            int loc = 0xa3c;
            if (disable)
            {
                this.setByte(loc, 0x00);
                this.setByte(loc + 1, 0x00);
                this.setByte(loc + 2, 0x00);
            }
            else
            {
                this.setByte(loc, 219);
                this.setByte(loc + 1, 41);
                this.setByte(loc + 2, 6);
            }
        }

        /// <summary>
        /// 0xa3a is 2618, the offset isTempCheckDisabled reads. Its two bytes end just before the
        /// three VSS bytes at 2620, so the two patches do not overlap.
        /// </summary>
        public override void disableTempCheck(bool disable)
        {
            int loc = 0xa3a;
            if (disable)
            {
                this.setByte(loc, 0x00);
                this.setByte(loc + 1, 0x00);
            }
            else
            {
                this.setByte(loc, 205);
                this.setByte(loc + 1, 9);
            }
        }

        /// <summary>
        /// Patches 0x7c7 (1991, the offset isPsCheckDisabled reads) and 0xA34. The else branch
        /// relies on loc still holding 0x7c7 when it starts.
        /// </summary>
        public override void disablePsCheck(bool disable)
        {
            int loc = 0x7c7;
            if (disable)
            {
                this.setByte(loc, 0x00);
                this.setByte(loc + 1, 0x00);

                loc = 0xA34;
                this.setByte(loc, 0x00);
                this.setByte(loc + 1, 0x00);

            }
            else
            {
                this.setByte(loc, 202);
                this.setByte(loc + 1, 19);

                loc = 0xA34;
                this.setByte(loc, 202);
                this.setByte(loc + 1, 15);
            }
        }

        /// <summary>
        /// 0xa26 is 2598, the same offset isCelCheckDisabled reads.
        /// </summary>
        public override void disableCelCheck(bool disable){
            int loc = 0xa26;
            this.disableCelCheckAt(loc, disable);
        }

        public override int isKnockSensorDisabled()
        {
            int check = -1;
            return check;
        }

        public override void disableKnockSensor(bool disable)
        {
        }

        public override void disableCodes(bool disable)
        {
            this.disableCodesAt(11990, disable);
        }

        public override int getLaunchRpm()
        {
            int val = getLaunchRpmAt(12877);
            return val;
        }

        public override int getLaunchSpeed()
        {
            int val = getLaunchSpeedAt(12877);
            return val;
        }

        public override int isSpeedLimiterDisabled()
        {
            int ret = isSpeedLimiterDisabledAt(2884);
            return ret;
        }

        public override int isVssCheckDisabled()
        {
            int ret = isVssCheckDisabledAt(2620);
            return ret;
        }

        public override int isTempCheckDisabled()
        {
            int ret = isTempCheckDisabledAt(2618);
            return ret;
        }

        public override int isCelCheckDisabled()
        {
            int ret = isCelCheckDisabledAt(2598);
            return ret;
        }

        public override int isPsCheckDisabled()
        {
            int ret = isPsCheckDisabledAt(1991);
            return ret;
        }

        public override int isLaunchDisabled()
        {
            int val = isLaunchDisabledAt(12877);
            return val;
        }

        public override int isCodesDisabled()
        {
            int val = isCodesDisabledAt(11990);
            return val;
        }

        public override int isChecksumDisabled()
        {
            int val = this.isChecksumDisabledAt(7969);
            return val;
        }

        public override int isOxygenSensorsDisabled()
        {
            int val = this.isOxygenSensorsDisabledAt(11774);
            return val;
        }

        public override int is2ndOxygenSensorDisabled()
        {
            int val = this.is2ndOxygenSensorDisabledAt(11718);
            return val;
        }

        /// <summary>
        /// Codes 5 and 10 return 1 and every other code returns 0. These are the same two codes
        /// that codeBitDisable and isCodeBitDisabled accept.
        /// </summary>
        public override int isCodeBitDisable(int code)
        {
            switch (code)
            {
                case 5:
                case 10:
                    return 1;
            }
            return 0;

        }

        /// <summary>
        /// Re-enabling writes the code's three restore bytes, and disabling writes three zero bytes
        /// at the same offset. An unsupported code returns 0 before anything is written; 1 means
        /// the three bytes were replaced.
        /// </summary>
        public override int codeBitDisable(int code, bool disable)
        {
            byte[] disableBytes = null;
            int codeLoc = 0;
            if (!disable)
            {
                switch (code)
                {
                    case 5:
                        codeLoc = 8362;
                        disableBytes = new byte[] { 0xc4, 0x2c, 0x3b };
                        break;
                    case 10:
                        codeLoc = 8643;
                        disableBytes = new byte[] { 0xc4, 0x2c, 0x3f };
                        break;
                    default:
                        return 0;
                }
            }
            else
            {
                disableBytes = new byte[] { 0x00, 0x00, 0x00 };
                switch (code)
                {
                    case 5:
                        codeLoc = 8362;
                        break;
                    case 10:
                        codeLoc = 8643;
                        break;
                    default:
                        return 0;
                }

            }
            this.setArray(disableBytes, codeLoc, 3);
            return 1;
        }

        /// <summary>
        /// Returns -1 for an unsupported code. Otherwise it compares the first byte at the code's
        /// offset with 0xc4, the first of the restore bytes codeBitDisable writes. A match gives 0
        /// (active), and anything else, such as the zero written on disable, gives 1.
        /// </summary>
        public override int isCodeBitDisabled(int code)
        {
            int loc;
            int match = 0xc4;  //196
            switch (code)
            {
                case 5:
                    loc = 8362;
                    break;
                case 10:
                    loc = 8643;
                    break;
                default:
                    return -1;
            }
            if ((thefile[loc] & 0xff) == match){
                return 0;
            } else {
                return 1;
            }
        }
    }
}
