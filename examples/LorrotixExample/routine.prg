VERSION/2025
PART/PartGuid=5b0e6c1a; PartName=BRACKET; SerialNumber=SN-0001; RevisionNumber=B; PartProgramSettings.MinusTolerancesShowNegative=-1
LOADPROBE/TP20_STAR
TIP/T1A0B0
COMMAND/ID=C1; IsComment=1; CommentCommand.CommentType=PCD_COMMENT_REPORT; CommentCommand.ID=C1; CommentCommand.Comment=Bore and flange check
COMMAND/Type=ASME_SIZE_COMMAND; ID=BORE; Marked=1; DimensionCommand.Units=MM; DimensionCommand.Feat1=CYL1; GetText(NOMINAL,1)=12; GetText(UPPER_TOLERANCE,1)=0.02; GetText(LOWER_TOLERANCE,1)=-0.01; GetText(DIM_MEASURED,1)=12.008; GetText(NOMINAL,2)=12; GetText(UPPER_TOLERANCE,2)=0.02; GetText(LOWER_TOLERANCE,2)=-0.01; GetText(DIM_MEASURED,2)=11.995; GetText(MODIFIER_LIST,2)=LS
COMMAND/Type=DIMENSION_KEYIN; ID=FLANGE; DimensionCommand.Units=MM; DimensionCommand.AxisLetter=M; DimensionCommand.NOMINAL=3.5; DimensionCommand.Plus=0.1; DimensionCommand.Minus=0.1; DimensionCommand.Measured=3.46
