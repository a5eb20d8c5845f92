/*
 * Binds each feature toggle and query of the VT0Ecu base to fixed offsets in the ROM image held in
 * thefile. Most methods pass an offset to a base-class *At helper. Launch, speed limiter, VSS,
 * temperature, power steering and the per-code toggles write literal byte patterns here through
 * setByte and setArray. Each query reads back one or two bytes at the same offset. setLaunchRpm
 * and setLaunchSpeed only write when byte 13051 is 197, which only enableLaunch(true) puts there,
 * so launch must be enabled before those values can be set.
 */
using System;
using System.Runtime.InteropServices;

namespace RomRep
{
    [Serializable]
    public class JdmPw0	: VT0Ecu
    {
        public JdmPw0()
        {
        }

        ///////////////////////////////////
        // overridden abstract methods
        ///////////////////////////////////
        public override void disableChecksum([MarshalAs(UnmanagedType.U1)] bool disable)
        {
            // The base helper writes 203 to disable and 201 to enable, and isChecksumDisabled
            // reports 1 only when this byte reads 203.
            this.disableChecksumAt(8370, disable);
        }

        public override void disableOxygenSensors([MarshalAs(UnmanagedType.U1)] bool disable)
        {
            // Writes both 12146 and 12147. isOxygenSensorsDisabled needs both bytes to hold the
            // disabled pair, so a half-written pair reads as enabled.
            this.disableOxygenSensorsAt(12146, disable);
        }

        public override void disable2ndOxygenSensor([MarshalAs(UnmanagedType.U1)] bool disable)
        {
            // isSecondOxygenSensorDisabled treats any value at 12090 other than 103 as disabled,
            // not just the 101 written here.
            this.disable2ndOxygenSensorAt(12090, disable);
        }

        public override void setLaunchRpm(int val)
        {
            // Stores revconst / val as a low byte at 13058 and a high byte at 13059. For example,
            // 4000 rpm gives 1852000 / 4000 = 463, so 207 and 1.
            this.setLaunchRpmAt(13051, val);
        }
        
        public override void setLaunchSpeed(int val)
        {
            // Stores (int)(val * 1.609) % 256 at 13054. For example, 30 gives 48.27, stored as 48,
            // and getLaunchSpeed reads that back as (int)(48 * 0.6215) = 29.
            this.setLaunchSpeedAt(13051, val);
        }

        public override void enableLaunch([MarshalAs(UnmanagedType.U1)] bool enable)
        {
            if (enable)
            {
                // These three bytes at 3172–3174 are switched between two fixed patterns together
                // with the 13051 block, so the two regions always change as a pair.
                this.setByte(3172, 50);
                this.setByte(3173, 251);
                this.setByte(3174, 50);

                // Writes 21 bytes, 13051 through 13071. The 197 at 13051 is the marker the launch
                // setters and isLaunchDisabled test for. The defaults read back as 1852000 / (2 *
                // 256 + 49) = 3301 rpm from 13058–13059 and (int)(10 * 0.6215) = 6 from 13054.
                this.setByte(13051, 197);
                this.setByte(13052, 203);
                this.setByte(13053, 192);
                this.setByte(13054, 10);
                this.setByte(13055, 200);
                this.setByte(13056, 11);
                this.setByte(13057, 103);
                this.setByte(13058, 49);
                this.setByte(13059, 2);
                this.setByte(13060, 197);
                this.setByte(13061, 254);
                this.setByte(13062, 47);
                this.setByte(13063, 200);
                this.setByte(13064, 3);
                this.setByte(13065, 134);
                this.setByte(13066, 1);
                this.setByte(13067, 0);
                this.setByte(13068, 197);
                this.setByte(13069, 36);
                this.setByte(13070, 44);
                this.setByte(13071, 1);
            }
            else
            {
                this.setByte(3172, 197);
                this.setByte(3173, 36);
                this.setByte(3174, 44);

                // Overwrites the same 21 bytes with 255, which clears the 197 marker. Afterwards
                // getLaunchRpm returns 1852000 / 65535 = 28 and getLaunchSpeed returns 158.
                int i = 13051;
                do
                {
                    this.setByte(i, 255);
                    ++i;
                }
                while (i < 13072);
            }
        }

        public override void disableSpeedLimiter([MarshalAs(UnmanagedType.U1)] bool disable)
        {
            if (disable)
            {
                // isSpeedLimiterDisabled reads only 3138, so it reports 1 whenever that byte is
                // zero, whatever 3139 and 3148–3149 hold.
                this.setByte(3138, 0);
                this.setByte(3139, 0);
                this.setByte(3148, 2);
                this.setByte(3149, 0);
            }
            else
            {
                this.setByte(3138, 207);
                this.setByte(3139, 3);
                this.setByte(3148, 241);
                this.setByte(3149, 3);
            }
        }

        public override void disableVssCheck([MarshalAs(UnmanagedType.U1)] bool disable)
        {
            if (disable)
            {
                // isVssCheckDisabled tests only 2892 for zero.
                this.setByte(2892, 0);
                this.setByte(2893, 0);
                this.setByte(2894, 0);
            }
            else
            {
                this.setByte(2892, 219);
                this.setByte(2893, 41);
                this.setByte(2894, 6);
            }
        }

        public override void disableTempCheck([MarshalAs(UnmanagedType.U1)] bool disable)
        {
            if (disable)
            {
                // isTempCheckDisabled tests only 2890 for zero.
                this.setByte(2890, 0);
                this.setByte(2891, 0);
            }
            else
            {
                this.setByte(2890, 205);
                this.setByte(2891, 9);
            }
        }

        public override void disablePsCheck([MarshalAs(UnmanagedType.U1)] bool disable)
        {
            if (disable)
            {
                // isPsCheckDisabled tests only 2003. Bytes 8865–8867 are the same three bytes
                // codeBitDisable uses for code 22, with the same zeroed and 196, 45, 63 patterns,
                // so this call also changes what isCodeBitDisabled(22) reports.
                this.setByte(2003, 0);
                this.setByte(2004, 0);
                this.setByte(2884, 0);
                this.setByte(2885, 0);
                this.setByte(8865, 0);
                this.setByte(8866, 0);
                this.setByte(8867, 0);
            }
            else
            {
                this.setByte(2003, 202);
                this.setByte(2004, 19);
                this.setByte(2884, 202);
                this.setByte(2885, 15);
                this.setByte(8865, 196);
                this.setByte(8866, 45);
                this.setByte(8867, 63);
            }
        }

        public override void disableCelCheck([MarshalAs(UnmanagedType.U1)] bool disable)
        {
            // Same 203 or 201 scheme as the checksum byte. isCelCheckDisabled reports 1 only for
            // 203.
            this.disableCelCheckAt(2870, disable);
        }

        public override int isKnockSensorDisabled()
        {
            return this.isKnockSensorDisabledAt(2037);
        }

        public override void disableKnockSensor([MarshalAs(UnmanagedType.U1)] bool disable)
        {
            // Writes 2037–2038, 2593 and 4262–4264. isKnockSensorDisabled checks only that 2037
            // and 2038 are both zero.
            this.disableKnockSensorAt(2037, 2593, 4262, disable);
        }

        public override void disableCodes([MarshalAs(UnmanagedType.U1)] bool disable)
        {
            // isCodesDisabled reports 1 unless the byte at 12362 is 192. The base addCelDisable
            // and removeCelDisable return -1 unless it reports 1.
            this.disableCodesAt(12362, disable);
        }

        public override int getLaunchRpm()
        {
            return this.getLaunchRpmAt(13051);
        }

        public override int getLaunchSpeed()
        {
            return this.getLaunchSpeedAt(13051);
        }

        public override int isSpeedLimiterDisabled()
        {
            return this.isSpeedLimiterDisabledAt(3138);
        }

        public override int isVssCheckDisabled()
        {
            return this.isVssCheckDisabledAt(2892);
        }

        public override int isTempCheckDisabled()
        {
            return this.isTempCheckDisabledAt(2890);
        }

        public override int isCelCheckDisabled()
        {
            return this.isCelCheckDisabledAt(2870);
        }

        public override int isPsCheckDisabled()
        {
            return this.isPsCheckDisabledAt(2003);
        }

        public override int isLaunchDisabled()
        {
            return this.isLaunchDisabledAt(13051);
        }

        public override int isCodesDisabled()
        {
            return this.isCodesDisabledAt(12362);
        }

        public override int is2ndOxygenSensorDisabled()
        {
            return this.is2ndOxygenSensorDisabledAt(12090);
        }

        public override int isChecksumDisabled()
        {
            return this.isChecksumDisabledAt(8370);
        }

        public override int isOxygenSensorsDisabled()
        {
            return this.isOxygenSensorsDisabledAt(12146);
        }

        public override int isCodeBitDisable(int code)
        {
            // This is the list of error codes that we know people
            // do not want. We allow them to be disabled.
            switch(code)
            {
                // Same seven codes that codeBitDisable and isCodeBitDisabled map to ROM offsets,
                // so a code accepted here can be toggled there.
                case 5:
                case 17:
                case 21:
                case 22:
                case 10:
                case 14:
                case 20:
                    return 1;
                default:
                    break;
            }
            return 0;
        }

        public override int codeBitDisable(int code, [MarshalAs(UnmanagedType.U1)] bool disable)
        {
            // Each supported code owns a three-byte slot starting at loc, written in one setArray
            // call.
            byte[] setarr = new byte[3];
            setarr.Initialize();
            int loc = 0;

            if (disable == true)
            {
                // Disabling zeroes all three bytes of the slot whatever the code.
                setarr[2] = 0;
                setarr[1] = 0;
                setarr[0] = 0;
                switch(code)
                {
                    case 5:
                        loc = 8763;
                        break;
                    case 10:
                        loc = 8923;
                        break;
                    case 14:
                        loc = 10771;
                        break;
                    case 17:
                        loc = 8795;
                        break;
                    case 20:
                        loc = 6761;
                        break;
                    case 21:
                        loc = 8840;
                        break;
                    case 22:
                        loc = 8865;
                        break;
                    default:
                        // An unsupported code returns 0 without writing anything.
                        return 0;
                }
                this.setArray(setarr, loc, 3);
                return 1;
            }
            else
            {
                //There appear to be 3 bytes that we see, apparently all 3 
                //have to match to be on.
                switch(code)
                {
                    // Every enabled pattern starts with 196 and differs per code only in the last
                    // two bytes. isCodeBitDisabled looks only at that first byte.
                    case 5:
                        loc = 8763;
                        setarr[0] = 196;
                        setarr[1] = 44;
                        setarr[2] = 59;
                        break;
                    case 10:
                        loc = 8923;
                        setarr[0] = 196;
                        setarr[1] = 44;
                        setarr[2] = 63;
                        break;
                    case 14:
                        loc = 10771;
                        setarr[0] = 196;
                        setarr[1] = 45;
                        setarr[2] = 56;
                        break;
                    case 17:
                        loc = 8795;
                        setarr[0] = 196;
                        setarr[1] = 45;
                        setarr[2] = 58;
                        break;
                    case 20:
                        loc = 6761;
                        setarr[0] = 196;
                        setarr[1] = 45;
                        setarr[2] = 59;
                        break;
                    case 21:
                        loc = 8840;
                        setarr[0] = 196;
                        setarr[1] = 45;
                        setarr[2] = 62;
                        break;
                    case 22:
                        loc = 8865;
                        setarr[0] = 196;
                        setarr[1] = 45;
                        setarr[2] = 63;
                        break;
                    default:
                        // An unsupported code returns 0 here as well, with no write.
                        return 0;
                }
                this.setArray(setarr, loc, 3);
                return 1;
            }
        }

        public override int isCodeBitDisabled(int code)
        {
            int loc = 0;
            switch(code)
            {
                case 5:
                    loc = 8763;
                    break;
                case 10:
                    loc = 8923;
                    break;
                case 14:
                    loc = 10771;
                    break;
                case 17:
                    loc = 8795;
                    break;
                case 20:
                    loc = 6761;
                    break;
                case 21:
                    loc = 8840;
                    break;
                case 22:
                    loc = 8865;
                    break;
                default:
                    // -1 separates an unsupported code from the 0 and 1 results.
                    return -1;
            }
            // Any first byte other than 196 counts as disabled. For example, code 14 with byte
            // 10771 zeroed by codeBitDisable returns 1.
            return this.thefile[loc] != 196 ? 1 : 0;
        }
    }
}
